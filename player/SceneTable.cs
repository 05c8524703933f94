// The scene table: for the boot scene and each screen's scene, the objects it holds (a name, a tag where the code
// compares tags, a collider where the code raycasts, the component types), and the pools' prefabs. No art, and only
// the inspector values a job needs (path points, a unit's type, positions, archetypes, animation clips and their
// events): the engine stand-in gives each null serialized reference a blank object when the scene loads. An object
// placed under a script and named after one of its serialized fields (or arrays) is what that field holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClashOfClickers;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using ClashOfClickers.UI;
using DragonBone;
using PluginsTemplate.Managers;
using TaldeNor.CodeTemplates;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class SceneTable
    {
        /// <summary>
        /// Registration only stores one builder per scene name; no objects exist until SceneManager
        /// loads that name and runs its lambda. Each load therefore builds a fresh set of objects.
        /// </summary>
        public static void Register()
        {
            // The boot scene holds the long-lived managers, the pools and their prefabs, the hero
            // prefabs and the tutorial data. The screen scenes further down hold only a
            // controller, a view and the view's children.
            SceneManager.Table[Session.BootScene] = () =>
            {
                // "MainCamera" is the tag that Unity's Camera.main looks for, so code that reaches
                // the camera that way finds this object.
                new GameObject("Main Camera", typeof(Camera), typeof(Animation)).tag = "MainCamera";
                new GameObject("EventSystem", typeof(EventSystem));
                new GameObject("InputManager", typeof(InputManager));
                new GameObject("Startup", typeof(Startup));
                // Loading is given a RectTransform of its own because it is built with new
                // GameObject, not through Children, which adds one only under a RectTransform
                // parent.
                new GameObject("Loading", typeof(RectTransform), typeof(Loading));
                var pools = new GameObject("PoolManager", typeof(PoolManager)).GetComponent<PoolManager>();
                // Pool appends to poolList, so the list must exist before the first Pool call
                // below.
                pools.poolList = new List<PoolManager.PoolData>();
                // GetComponent<BuilderUnits> returns the BuilderVillager, and Set walks up to the
                // base class that declares "_type". This lets the private field be written even
                // though the object's runtime type is the derived one.
                Set(Pool(pools, PoolObjType.Villager, typeof(BuilderVillager), typeof(SpriteControl), typeof(Animator)).GetComponent<BuilderUnits>(), "_type", BuilderUnits.UnitType.Villager);
                // No "_type" is written for BuilderAllyA, so that prefab keeps the field's default
                // value.
                Pool(pools, PoolObjType.BuilderAllyA, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator));
                Set(Pool(pools, PoolObjType.BuilderAllyB, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator)).GetComponent<BuilderUnits>(), "_type", BuilderUnits.UnitType.BuilderAllyB);
                Set(Pool(pools, PoolObjType.BuilderAllyC, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator)).GetComponent<BuilderUnits>(), "_type", BuilderUnits.UnitType.BuilderAllyC);
                // The crow alone among the builder units gets a Collider and a tag, so a raycast
                // can hit it and the hit can be matched by tag.
                var crow = Pool(pools, PoolObjType.BuilderCrow, typeof(Crow), typeof(SpriteControl), typeof(Animator), typeof(Collider));
                crow.tag = "Crow";
                Set(crow.GetComponent<BuilderUnits>(), "_type", BuilderUnits.UnitType.Crow);
                // The board effect prefab has only its BuilderFX component.
                Pool(pools, PoolObjType.BuilderFXBoard, typeof(BuilderFX));
                // A warrior's sprite wakes before its fighter, which reads the animator on enable; each prefab fights as its archetype.
                foreach (var arquetype in new[] { Fighter.FighterArquetype.A, Fighter.FighterArquetype.B, Fighter.FighterArquetype.C })
                {
                    // The pool type is the side's first warrior pool plus the archetype's number.
                    // For example, if B's value is 1, the ally prefab goes in the pool right after
                    // AllyA. This works only while each side's three pools follow one another in
                    // PoolObjType, in the archetype's order.
                    foreach (var (first, fighter, tag) in new[] { (PoolObjType.AllyA, typeof(WarriorAlly), "AllyUnit"), (PoolObjType.EnemyA, typeof(WarriorEnemy), "EnemyUnit") })
                    {
                        // Three archetypes times two sides make six warrior prefabs. Rigidbody2D
                        // and CircleCollider2D give each one a 2D body.
                        var warrior = Pool(pools, first + (int)arquetype, typeof(SpriteControl), typeof(Animator), fighter, typeof(Rigidbody2D), typeof(CircleCollider2D));
                        warrior.tag = tag;
                        // The archetype is written on the Fighter component, whichever of
                        // WarriorAlly or WarriorEnemy it is.
                        warrior.GetComponent<Fighter>().Arquetype = arquetype;
                        // Every warrior prefab points at the same static controller, built once
                        // when the class loads.
                        warrior.GetComponent<Animator>().runtimeAnimatorController = WarriorAnimations;
                    }
                }
                // Each of these five battle effects is a pool of its own, all driven by the same
                // FinishFX component.
                foreach (var type in new[] { PoolObjType.BattleFXFight, PoolObjType.BattleBattleDead, PoolObjType.BattleHeroDead, PoolObjType.BattleHeroDamageAlly, PoolObjType.BattleHeroDamageEnemy })
                {
                    // Each pool gets the prefab with amount 1, as Pool sets it.
                    Pool(pools, type, typeof(FinishFX));
                }
                // Ally and enemy skulls share the component type but are two separate pools and
                // prefabs.
                Pool(pools, PoolObjType.SkullsAllyFX, typeof(SkullsFX));
                Pool(pools, PoolObjType.SkullsEnemyFX, typeof(SkullsFX));
                Pool(pools, PoolObjType.HealingFX, typeof(HealingFX));
                // The meteor's explosion and the pond's runes end through their clips' events.
                var explosion = Children(Pool(pools, PoolObjType.MeteorFX, typeof(MeteorFX)), "explosion", 1, typeof(Animator), typeof(MeteorFXEventHelper));
                // The Explosion clip lasts 0.5 s, and its one event fires at 0.5 s, at the very
                // end of the clip.
                explosion.GetComponent<Animator>().runtimeAnimatorController = Animations(Clip("Explosion", 0.5f, ("OnFxFinished", 0.5f)));
                var pond = Pool(pools, PoolObjType.PondFX, typeof(PondFX));
                // The pond sprite is a sibling of the runes, under the same PondFX prefab.
                Children(pond, "pond", 1, typeof(SpriteRenderer));
                // The runes object carries both the Animator and the PondFXEventHelper that the
                // two clip events below are sent to.
                var runes = Children(pond, "runes", 1, typeof(Animator), typeof(PondFXEventHelper));
                // Over the 1 s Runes clip, the cooldown event fires at 0.5 s and the finished
                // event at 1 s.
                runes.GetComponent<Animator>().runtimeAnimatorController = Animations(Clip("Runes", 1f, ("OnPondCooldownFinished", 0.5f), ("OnRunesAnimationFinished", 1f)));
                Pool(pools, PoolObjType.HaloFX, typeof(HaloFX));
                Pool(pools, PoolObjType.ResurrectDeadFX, typeof(ResurrectionDeadFX));
                Pool(pools, PoolObjType.ResurrectionBuddyAlly, typeof(ResurrectionBuddyFX));
                Pool(pools, PoolObjType.ResurrectionBuddyEnemy, typeof(ResurrectionBuddyFX));
                // The loop steps through the enum values from the first notification type to the
                // last, inclusive. Every value in that range, whatever its name, gets its own pool
                // with a NotificationElement prefab.
                for (var type = PoolObjType.NotificationElementText; type <= PoolObjType.NotificationCriticTotemInventoryItem; type++)
                {
                    Pool(pools, type, typeof(NotificationElement));
                }
                // Each hero type's prefab: a sprite over a back and a front armature, each with its animator.
                pools.heroList = new List<PoolManager.HeroData>();
                // One inactive life bar template sits under a "Prefabs" holder of the pool
                // manager. Every hero prefab below points its "_lifeBar" at this same object.
                var lifeBar = Children(Prefab(pools.gameObject), "LifeBar", 1);
                Children(lifeBar, "LifeBarFore", 1);
                // The number text sits two levels down, at LifeBar/CanvasNumber/Text.
                Children(Children(lifeBar, "CanvasNumber", 1), "Text", 1, typeof(Text));
                // Enum.GetValues gives the hero types in order of their values, so heroList is
                // filled in that order.
                foreach (PoolManager.HeroType type in Enum.GetValues(typeof(PoolManager.HeroType)))
                {
                    // Hero prefabs are made directly rather than through Pool, so they go into
                    // heroList and never into poolList.
                    var hero = new GameObject(type.ToString(), typeof(HeroSpriteControl), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(HeroBattleLife));
                    Set(hero.GetComponent<HeroBattleLife>(), "_lifeBar", lifeBar);
                    // The hero is deactivated before it is parented, so it never runs as a live
                    // object. SetParent with false keeps its local position as created.
                    hero.SetActive(false);
                    hero.transform.SetParent(pools.transform, false);
                    foreach (var side in new[] { "back", "front" })
                    {
                        // Two animator children are made per hero, "backAnimator" and
                        // "frontAnimator". Each has a HeroAnimationHelper that receives the
                        // HeroAnimations clip events.
                        var animator = Children(hero, side + "Animator", 1, typeof(Animator), typeof(HeroAnimationHelper));
                        animator.GetComponent<Animator>().runtimeAnimatorController = HeroAnimations;
                        // Each armature sits under its own side's animator object, not directly
                        // under the hero.
                        Children(animator, side + "DragonBones", 1, typeof(DragonBoneArmature), typeof(MeshRenderer));
                    }
                    // HeroData is filled through Set, since "_type" and "_prefab" are written by
                    // their field names rather than through members.
                    var data = new PoolManager.HeroData();
                    Set(data, "_type", type);
                    Set(data, "_prefab", hero);
                    pools.heroList.Add(data);
                }
                // The builder-side managers share one object. NotificationSpawnManager is added
                // here and again on the battle object, so the scene holds two of it.
                new GameObject("GameBuilderManager", typeof(GameBuilderManager), typeof(BuilderVillagersSpawnManager), typeof(BuilderAlliesSpawnManager),
                    typeof(NotificationSpawnManager), typeof(BuilderCrowRewardSpawnManager), typeof(FXBuilderSpawnManager), typeof(BuilderVillagersManager));
                // The battle-side spawn and effect managers share the GameBattleManager object.
                new GameObject("GameBattleManager", typeof(GameBattleManager), typeof(AlliesSpawnManager), typeof(EnemiesSpawnManager), typeof(HeroAlliesSpawnManager),
                    typeof(HeroEnemiesSpawnManager), typeof(NotificationSpawnManager), typeof(FXBattleSpawnManager), typeof(FXPowerUpsSpawnManager));
                new GameObject("AIManager", typeof(AIManager));
                new GameObject("BattleData", typeof(BattleData));
                new GameObject("GachaManager", typeof(GachaManager));
                // The manager is created first, then HeroAssets fills its private hero references
                // by reflection.
                HeroAssets(new GameObject("HeroAssetsManager", typeof(HeroAssetsManager)).GetComponent<HeroAssetsManager>());
                new GameObject("HeroSkillsAssetsManager", typeof(HeroSkillsAssetsManager));
                new GameObject("ItemsAssetsManager", typeof(ItemsAssetsManager));
                var achievements = new GameObject("LeaderboardAchievementsManager", typeof(LeaderboardAchievementsManager)).GetComponent<LeaderboardAchievementsManager>();
                // The leaderboard id is the plain string "stage".
                Set(achievements, "_leaderboardId", "stage");
                // The achievement ids are the names of the Achieve values, which Enum.GetNames
                // lists in order of their values.
                Set(achievements, "_achievementsId", Enum.GetNames(typeof(LeaderboardAchievementsManager.Achieve)));
                new GameObject("LocalNotificationsManager", typeof(LocalNotificationsManager));
                // "_delayInit" is set to true on the in-app manager.
                Set(new GameObject("InAppsManager", typeof(InAppsManager)).GetComponent<InAppsManager>(), "_delayInit", true);
                // The first battle of the tutorial: its enemies have one hit point (from the first level's unit stats), a few
                // of them wait on the enemies' half and the rest of the stage's army comes as the one combo level sends it
                // (the first level of the fight combo sheet).
                var tutorial = new GameObject("TutorialData", typeof(TutorialData)).GetComponent<TutorialData>();
                // The stats set here are 10 damage and 100 hp.
                tutorial.FirstBattleEnemyStats = new DocUnitStats { Damage = 10f, Hp = 100f };
                // The single combo has steps 1.5 s long, two steps of 5 taps each, and 3 allies
                // and 5 enemies per spawn.
                var combo = new DocComboFight.ComboFight { StepTime = 1.5f, StepTaps = new[] { 5, 5 }, AlliesPerSpawn = 3, EnemiesPerSpawn = 5 };
                tutorial.FirstBattleComboFight = new DocComboFight { Combos = new[] { combo } };
                // Five enemy positions are placed along y = 4, one at each x from -2 to 2. They
                // are created in that order as children named FirstBattleEnemyPos.
                foreach (var x in new[] { -2f, -1f, 0f, 1f, 2f })
                {
                    Children(tutorial.gameObject, "FirstBattleEnemyPos", 1).transform.position = new Vector3(x, 4f, 0f);
                }
            };
            SceneManager.Table["SCR_Builder"] = () =>
            {
                // The builder view is a world view (ui false), so neither it nor its children get
                // a RectTransform.
                var view = ScreenObjects(typeof(BuilderScreenController), typeof(BuilderScreenView), false);
                // Five temple sprite renderers fill the view's "templeSpriteRenderer" array.
                Children(view, "templeSpriteRenderer", 5, typeof(SpriteRenderer));
                // Every building path ends at the same point, (0, -4, 0).
                var ship = new Vector3(0, -4, 0);
                // "pathsBuildingA" gets two paths, from the two starting points on this line and
                // the next. The other buildings get one path each.
                Path(view, "pathsBuildingA", new Vector3(-4, -1, 0), ship);
                Path(view, "pathsBuildingA", new Vector3(-5, -2, 0), ship);
                Path(view, "pathsBuildingB", new Vector3(0, -1, 0), ship);
                Path(view, "pathsBuildingC", new Vector3(4, -1, 0), ship);
                // The crow's path crosses from x = -10 to x = 10 at a height of 3.
                Path(view, "pathsCrow", new Vector3(-10, 3, 0), new Vector3(10, 3, 0));
                Children(view, "totemTransform", 1, typeof(Image));
                Children(view, "buildingSprites", 3, typeof(Image));
                // The number of villager positions comes from
                // EconomyManager.GlobalParameters.NumberOfVillagers when the scene loads. That
                // value must already be available by then.
                Children(Children(view, "builderVillagersPositions", 1), "villagerPosition", EconomyManager.GlobalParameters.NumberOfVillagers);
                // Each zone is a root object with a Collider, named and tagged alike. Raycasts can
                // hit it, tag checks can match it, and GameObject.Find can find it by name.
                foreach (var zone in new[] { "TapZone", "BuildingA", "BuildingB", "BuildingC", "Ship", "Merchant" })
                {
                    new GameObject(zone, typeof(Collider)).tag = zone;
                }
            };
            SceneManager.Table["SCR_Battle"] = () =>
            {
                // The battle view is also a world view without RectTransforms.
                var view = ScreenObjects(typeof(BattleScreenController), typeof(BattleScreenView), false);
                // The terrain setup object carries a MeshRenderer next to BattleEnvironmentSetup.
                Children(view, "terrainSetup", 1, typeof(BattleEnvironmentSetup), typeof(MeshRenderer));
                // The battlefield: the allies' base at the bottom, the enemies' at the top, each goal a line of two ends.
                foreach (var (goal, y) in new[] { ("gloalAlly", -8f), ("gloalEnemy", 8f), ("gloalMid", 0f) })
                {
                    // Each goal gets two children with the same name, at x = -3 and x = 3. For
                    // example, "gloalAlly" ends are at (-3, -8, 0) and (3, -8, 0).
                    foreach (var x in new[] { -3f, 3f })
                    {
                        Children(view, goal, 1).transform.position = new Vector3(x, y, 0f);
                    }
                }
            };
            SceneManager.Table["SCR_BattleHUD"] = () =>
            {
                // This view is a UI view (ui true), so every child built under it also gets a
                // RectTransform.
                var view = ScreenObjects(typeof(BattleHUDScreenController), typeof(BattleHUDScreenView), true);
                // Each enemy hero's two skill icons on each row: the skills that hit the player and those that help the enemy.
                Children(view, "enemySkillsAffectingPlayerImages", 6, typeof(SkillIconControl));
                // Both icon arrays have six entries.
                Children(view, "enemySkillsAffectingEnemyImages", 6, typeof(SkillIconControl));
                // The points the resurrection's seven buddies spawn at, one after another.
                Children(view, "resurrectionBuddiesSpawnPoint", 7);
                // Each deck button's number, under the object the button shows and hides.
                for (var i = 1; i <= 3; i++)
                {
                    // The number text sits three levels down: deck button i, then
                    // heroDeckNumberGameObject, then heroDeckNumberText. The button's own name
                    // carries its number, 1 to 3.
                    Children(Children(Children(view, "battleHeroDeckButton" + i, 1, typeof(BattleHeroDeckButton)), "heroDeckNumberGameObject", 1), "heroDeckNumberText", 1, typeof(Text));
                }
            };
            SceneManager.Table["SCR_BattleResult"] = () =>
            {
                var view = ScreenObjects(typeof(BattleResultScreenController), typeof(BattleResultScreenView), true);
                // The victory and defeat texts each sit under their own container object.
                Children(Children(view, "victoryElementsGameObject", 1), "victoryText", 1, typeof(Text));
                Children(Children(view, "defeatElementsGameObject", 1), "defeatText", 1, typeof(Text));
                // The loop runs three times, making three "heroCardControlsParent" siblings. Each
                // holds one card and three skill icons under its own "skillsBackgrounds".
                for (var i = 0; i < 3; i++)
                {
                    var card = Children(view, "heroCardControlsParent", 1);
                    // Cards adds a HeroCardControl with its dead-state timer and life bar fill.
                    Cards(card, "heroCardControls", 1);
                    Children(Children(card, "skillsBackgrounds", 1), "skillIcon", 3, typeof(SkillIconControl));
                }
            };
            SceneManager.Table["SCR_BuilderHUD"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderHUDScreenController), typeof(BuilderHUDScreenView), true);
                // The back button sits inside its panel, which carries an Image.
                Children(Children(view, "backButtonPanel", 1, typeof(Image)), "backButton", 1, typeof(ControlInput));
                Children(Children(view, "buildingCharactersWidget", 1), "buildingCharacter", 3, typeof(Image));
                // Three images and three locks are made, one per building character.
                Children(view, "buildingCharactersImages", 3, typeof(Image));
                Children(view, "buildingCharactersLocks", 3, typeof(Image));
                // Each building A, B and C gets three balance frame objects and one transform
                // object with an Image, the names built by concatenation.
                foreach (var building in new[] { "A", "B", "C" })
                {
                    // For example, "A" yields "balanceFrameImagesA" three times and
                    // "buildingATransform" once.
                    Children(view, "balanceFrameImages" + building, 3);
                    Children(view, "building" + building + "Transform", 1, typeof(Image));
                }
                Children(Children(view, "merchantNotificationGameObject", 1), "merchantNotificationText", 1, typeof(Text));
                // A timer for each timed offer that can run at once (the merchant lets one more start while one runs).
                var timers = Children(view, "offeringTimersObject", 1);
                // Two timers are made, each with an icon image and a time text under the timer's
                // own Image.
                for (var i = 0; i < 2; i++)
                {
                    var timer = Children(timers, "offeringTimer", 1, typeof(Image));
                    Children(timer, "offeringIcon", 1, typeof(Image));
                    Children(timer, "offeringTime", 1, typeof(Text));
                }
            };
            SceneManager.Table["SCR_BuilderHUDMenu"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderHUDMenuScreenController), typeof(BuilderHUDMenuScreenView), true);
                // Five menu buttons are made, named "buttonPrestigeControlInput" through
                // "buttonShopControlInput". Each has ControlInput, Button and Image.
                foreach (var button in new[] { "Prestige", "Upgrades", "Ship", "Heroes", "Shop" })
                {
                    // The Button component is added next to ControlInput on each menu entry.
                    Children(view, "button" + button + "ControlInput", 1, typeof(ControlInput), typeof(Button), typeof(Image));
                }
            };
            SceneManager.Table["SCR_BuilderPanelUpgrades"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderPanelUpgradesScreenController), typeof(BuilderPanelUpgradesScreenView), true);
                // The row template sits under the view's inactive Prefabs holder; the panel below
                // is a live child of the view.
                var row = Children(Prefab(view), "upgradeRowPrefab", 1, typeof(UpgradeRowControl));
                var panel = Children(view, "upgradePanel", 1, typeof(UpgradePanelControl));
                // Each pass adds one perk icon to the row and one perk to the panel. After five
                // passes, each array holds five entries, in creation order.
                for (var i = 0; i < 5; i++)
                {
                    var icon = Children(row, "upgradePerksIconImageList", 1, typeof(Image));
                    Children(icon, "upgradePerksIconBlackBGList", 1, typeof(Image));
                    Children(icon, "upgradePerksIconTextList", 1, typeof(Text));
                    // Each perk icon on the panel holds its own lock as a child.
                    Children(Children(panel, "perksIcons", 1, typeof(Image)), "perksLocks", 1);
                    Children(panel, "perksDescriptions", 1, typeof(Text));
                }
            };
            // The ship upgrades screen needs only its controller and its UI view.
            ScreenScene("SCR_BuilderShipUpgrades", typeof(BuilderShipUpgradesScreenController), typeof(BuilderShipUpgradesScreenView));
            SceneManager.Table["SCR_BuilderPanelHeroes"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderPanelHeroesScreenController), typeof(BuilderPanelHeroesScreenView), true);
                // The hero card template sits under the view's inactive Prefabs holder.
                Cards(Prefab(view), "heroCardControlPrefab", 1);
                var scroll = Children(view, "panelHeroesScrollRect", 1, typeof(ScrollRect)).GetComponent<ScrollRect>();
                // The "content" child gets a RectTransform only because its parent chain starts at
                // a UI view. GetComponent<RectTransform> relies on that.
                scroll.content = Children(scroll.gameObject, "content", 1).GetComponent<RectTransform>();
                var deckButtons = Children(view, "deckButtons", 1);
                var block = Children(view, "deckButtonsBlockInputGameObject", 1);
                Children(block, "deckButtonsBlockInputControlInput", 1, typeof(ControlInput));
                // For each i from 1 to 3, the loop adds a deck area position, a deck button under
                // "deckButtons", and a remove button, each name ending in i.
                for (var i = 1; i <= 3; i++)
                {
                    Children(view, "deckAreaPos" + i, 1);
                    Children(deckButtons, "deckButtonControlInput" + i, 1, typeof(ControlInput));
                    Children(view, "deckRemoveCardControlInput" + i, 1, typeof(ControlInput));
                }
                // Four affinity sprite objects are made, with no components of their own.
                Children(view, "affinitiesSprites", 4);
            };
            SceneManager.Table["SCR_BuilderHeroInfo"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderHeroInfoScreenController), typeof(BuilderHeroInfoScreenView), true);
                // The hero card template sits under this view's Prefabs holder.
                Cards(Prefab(view), "heroCardControlPrefab", 1);
                // The hero, its pages and what it shows on each.
                var hero = Children(view, "screenHero", 1);
                // The hero's own card is built by Cards with its dead-state and life bar parts.
                Cards(hero, "card", 1);
                Named(hero, typeof(Text), "heroNameText", "rarityText", "damageText", "healthText", "levelText", "expText");
                Named(hero, typeof(CocButton), "bioButton", "affinitiesButton");
                Named(hero, typeof(RectTransform), "currentExpBar", "nextExpBar", "heroParent", "arrowsUp");
                Named(hero, typeof(Image), "classIcon", "rarityUpCardGlow");
                Children(Children(hero, "nextRarity", 1), "nextRarityText", 1, typeof(Text));
                Children(Children(hero, "heroHealGameObject", 1), "heroHealButtonControlInput", 1, typeof(CocButton));
                Children(Children(hero, "heroReviveGameObject", 1), "heroReviveApplesButtonControlInput", 1, typeof(CocButton));
                // The page buttons and pages are made in equal number, NumHeroPages.
                Children(hero, "pageSelectButtons", BuilderHeroInfoScreenView.NumHeroPages, typeof(CocButton));
                Children(hero, "pageGameObjects", BuilderHeroInfoScreenView.NumHeroPages);
                // The pages are the direct children named "pageGameObjects", in creation order.
                // The indexes 0 to 2 below need NumHeroPages to be at least 3.
                var pages = hero.transform.Cast<Transform>().Where(t => t.name == "pageGameObjects").Select(t => t.gameObject).ToArray();
                // Skills: the skill sheet.
                Children(pages[0], "sheetSkillsIcons", 3, typeof(SkillIconControl));
                foreach (var texts in new[] { "skillNames", "skillDescriptions", "levelTexts" })
                {
                    Children(pages[0], texts, 3, typeof(Text));
                }
                Children(pages[0], "skillDescriptionStars", 3);
                // Upgrade: the cards picked to merge, and the slots that open the selection.
                var merge = view.GetComponent<BuilderHeroInfoScreenView>().MaxCardsToMerge;
                var slots = Children(pages[1], "upgradeCardsSlotsRoot", 1);
                // The slot arrays for cards, remove buttons, glows and select buttons all have
                // length "merge".
                Cards(slots, "upgradeCards", merge);
                Children(slots, "removeHeroFromMergeListButtons", merge, typeof(CocButton));
                Children(slots, "upgradeCardsGlows", merge, typeof(Image));
                Children(slots, "screenSelectButtons", merge, typeof(CocButton));
                // The four upgrade texts sit under "upgradeBottomTextRectTransform", not directly
                // on the page.
                Named(Children(pages[1], "upgradeBottomTextRectTransform", 1), typeof(Text), "upgradeHeroText", "maxLevelText", "addHeroesText", "xpText");
                Children(Children(pages[1], "mergeButton", 1, typeof(CocButton)), "mergeButtonText", 1, typeof(Text));
                // Ascend: the skills to raise, what each costs, and the buttons.
                Children(pages[2], "skillsButtons", 3, typeof(CocButton));
                Children(pages[2], "skillsIcons", 3, typeof(SkillIconControl));
                foreach (var images in new[] { "glows", "skillsLevelUpGlows", "skillsStars" })
                {
                    Children(pages[2], images, 3, typeof(Image));
                }
                Children(pages[2], "skillLevelTexts", 3, typeof(Text));
                // Each of the three skills gets two collectable backgrounds, each with an icon and
                // an amount, plus one tooltip. The skill number is part of every name, as in
                // "collectableIconsSkill2".
                for (var skill = 1; skill <= 3; skill++)
                {
                    for (var i = 0; i < 2; i++)
                    {
                        var background = Children(pages[2], "collectableBackgroundsSkill" + skill, 1, typeof(Image));
                        Children(background, "collectableIconsSkill" + skill, 1, typeof(Image));
                        Children(background, "collectableAmountsSkill" + skill, 1, typeof(Text));
                    }
                    Children(pages[2], "tooltipsSkill" + skill, 1);
                }
                Named(pages[2], typeof(Text), "improveSkillsText", "heroReadyText", "skillsUpgradeLockedText");
                Children(pages[2], "ascendLocked", 1);
                // The skill and rarity ascend buttons each hold their own text child.
                Children(Children(pages[2], "ascendButtonSkill", 1, typeof(CocButton)), "ascendButtonSkillText", 1, typeof(Text));
                Children(Children(pages[2], "ascendButtonRarity", 1, typeof(CocButton)), "ascendButtonRarityText", 1, typeof(Text));
                // The selection of the heroes to merge.
                var select = Children(view, "screenSelectHeroes", 1);
                // This ScrollRect is separate from the hero panel's, under the selection root.
                var scroll = Children(select, "panelHeroesScrollRect", 1, typeof(ScrollRect)).GetComponent<ScrollRect>();
                // Here the content also gets a GridLayoutGroup; its RectTransform comes from
                // Children.
                scroll.content = Children(scroll.gameObject, "content", 1, typeof(GridLayoutGroup)).GetComponent<RectTransform>();
                Cards(select, "heroCardSelectionPanel", 1);
                Named(select, typeof(CocButton), "confirmSelectHeroesButton", "closeSelectHeroesButton");
                Named(select, typeof(Text), "upgradeCostText", "upgradeExpText", "selectHeroesXpText", "heroNameSelectionPanel", "raritySelectionPanel", "selectHeroesLevelText",
                    "selectHeroesPowerText", "selectHeroesLifeText");
                Named(select, typeof(RectTransform), "selectHeroesCurrentExp", "selectHeroesExpBar");
                Named(Children(select, "arrowsUpSelectionPanel", 1), typeof(Image), "arrowUpSelectionLevel", "arrowUpSelectionStrentgh", "arrowUpSelectionLife");
            };
            SceneManager.Table["SCR_BuilderMerchant"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderMerchantScreenController), typeof(BuilderMerchantScreenView), true);
                // The merchant view's "_maximumNumberOfferings" is set to 5.
                Set(view.GetComponent<BuilderMerchantScreenView>(), "_maximumNumberOfferings", 5);
                var reward = Children(view, "rewardObject", 1);
                Children(reward, "rewardControlInput", 1, typeof(ControlInput));
                Children(reward, "chest", 1, typeof(Image), typeof(Animator));
                Children(reward, "reward2xButton", 1, typeof(ControlInput));
                Children(reward, "tapToOpen", 1);
                // The screen flash uses the legacy Animation component rather than an Animator.
                Children(reward, "screenFlash", 1, typeof(Animation));
                var description = Children(reward, "rewardDescription", 1);
                Children(description, "rewardDescriptionText", 1, typeof(Text));
                Children(description, "rewardDescriptionIcon", 1, typeof(Image));
                Children(description, "rewardDescriptionValue", 1, typeof(Text));
            };
            SceneManager.Table["SCR_BuilderGacha"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderGachaScreenController), typeof(BuilderGachaScreenView), true);
                var panel = Children(view, "gachaAnimationPanelObject", 1, typeof(Image));
                // The summon's spin: it starts, the lightning strikes and the reward shows, and it ends; the GachaHelper on
                // the animation's object passes each on to the screen.
                Children(panel, "gachaAnimation", 1, typeof(Animation), typeof(GachaHelper));
                // Over the 1 s GachaOpen clip, the start event fires at 0 s, the lightning and
                // reveal both at 0.5 s, and the finish at 1 s. The clip is stored on the view's
                // "_gachaOpenAnimationClip" field.
                Set(view.GetComponent<BuilderGachaScreenView>(), "_gachaOpenAnimationClip",
                    Clip("GachaOpen", 1f, ("OnAnimationStarted", 0f), ("PlayLightning", 0.5f), ("OnHeroRevealed", 0.5f), ("OnAnimationFinished", 1f)));
                Children(Children(panel, "tapToSummonObjects", 1), "tapToSummonControlInput", 1, typeof(ControlInput));
                Children(panel, "tapToSkipControlInput", 1, typeof(ControlInput));
                var currency = Children(panel, "currencyGameObject", 1);
                Children(currency, "currencyIconSprite", 1, typeof(Image));
                Children(currency, "currencyText", 1, typeof(Text));
                var afterSpin = Children(panel, "afterSpinObjects", 1);
                Children(afterSpin, "continueControlInput", 1, typeof(ControlInput));
                Children(afterSpin, "roundsLeftText", 1, typeof(Text));
                // The hero reward block and the item reward block below are siblings under
                // "afterSpinObjects".
                var hero = Children(afterSpin, "rewardInfoHero", 1);
                Named(hero, typeof(Text), "rewardHeroInfoName", "rewardHeroInfoRarityText", "rewardHeroInfoStrengthText", "rewardHeroInfoHealthText", "rewardHeroInfoCountText");
                Children(hero, "rewardHeroInfoRarityBackgroundImage", 1, typeof(Image));
                // "heroPivot" is a child of the hero sprite object.
                Children(Children(hero, "rewardHeroSprite", 1), "heroPivot", 1);
                var item = Children(afterSpin, "rewardInfoItem", 1);
                Named(item, typeof(Text), "rewardItemInfoName", "rewardItemInfoExplanation", "rewardItemInfoCount");
                Named(item, typeof(Image), "rewardItemSprite", "rewardItemBackground");
                var again = Children(afterSpin, "summonAgainButtonsObject", 1);
                Children(again, "summonAgainButton", 1, typeof(CocButton));
                Children(again, "summonAgainCurrencyIcon", 1, typeof(Image));
                Children(again, "summonAgainPrice", 1, typeof(Text));
                // The "summon more" group sits inside the "summon again" group.
                var more = Children(again, "summonMoreFatherObject", 1);
                Children(more, "summonMoreButton", 1, typeof(CocButton));
                Children(more, "summonMoreCurrencyIcon", 1, typeof(Image));
                Named(more, typeof(Text), "summonMorePrice", "summonMoreQuantityText");
            };
            SceneManager.Table["SCR_BuilderPrefight"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderPrefightScreenController), typeof(BuilderPrefightScreenView), true);
                // Two balance anchors are made.
                Children(view, "signalBalanceAnchors", 2);
                Children(view, "backgroundGraphic", 1, typeof(Image));
                Children(view, "hwpGraphic", 1, typeof(Image));
                // Each pass makes one numbered deck card and, under shared names, one give-item
                // button with its text, one hwp card and one hwp give-item button with its icon.
                // After three passes, each shared name appears three times.
                for (var i = 1; i <= 3; i++)
                {
                    Cards(Children(view, "deckCardGameObject" + i, 1), "deckCardControl" + i, 1);
                    Children(Children(view, "giveItemControlInput", 1, typeof(ControlInput)), "giveItemText", 1, typeof(Text));
                    Cards(Children(view, "hwpCardGameObjects", 1), "hwpCardControls", 1);
                    Children(Children(view, "hwpGiveItemControlInput", 1, typeof(ControlInput)), "hwpGiveItemIconImages", 1, typeof(Image));
                }
            };
            SceneManager.Table["SCR_BuilderReward"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderRewardScreenController), typeof(BuilderRewardScreenView), true);
                // Five reward pieces are made, each a Rigidbody2D under the reward base.
                Children(Children(view, "rewardBaseRectTransform", 1), "rewardPiecesRigidbody", 5, typeof(Rigidbody2D));
                // Six skill icons sit under the skills content parent.
                Children(Children(view, "skillsContentParent", 1), "skillIconControls", 6, typeof(SkillIconControl));
            };
            SceneManager.Table["SCR_BuilderShopMain"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderShopMainScreenController), typeof(BuilderShopMainScreenView), true);
                // Select is lazy, so the NumShopPages page objects are created when ToArray runs,
                // before the page buttons. The indexes 0 to 2 below need at least three pages.
                var pages = Enumerable.Range(0, BuilderShopMainScreenView.NumShopPages).Select(i => Children(view, "pageGameObjects", 1)).ToArray();
                Children(view, "pageSelectButtons", BuilderShopMainScreenView.NumShopPages, typeof(CocButton));
                Children(pages[0], "gachaPanelContentTransform", 1);
                Children(pages[1], "itemsPanelContentTransform", 1);
                var prefabs = Prefab(view);
                // The items row and the gacha row templates share one Prefabs holder.
                var itemsRow = Children(prefabs, "shopItemsRowPrefab", 1, typeof(ShopItemsRowControl));
                var dealRoot = Children(itemsRow, "dealRoot", 1);
                Children(dealRoot, "payDealButton", 1, typeof(CocButton));
                foreach (var text in new[] { "dealNumberItemsUnits", "dealPriceItemsUnits", "dealTimer" })
                {
                    Children(dealRoot, text, 1, typeof(Text));
                }
                // Five gem rows are placed on page 2, each with its deal root, percent text and
                // timer text.
                for (var i = 0; i < 5; i++)
                {
                    var gemDealRoot = Children(Children(pages[2], "shopGemsRowControls", 1, typeof(ShopGemsRowControl)), "gemDealRoot", 1);
                    Children(gemDealRoot, "gemDealPercentText", 1, typeof(Text));
                    Children(gemDealRoot, "gemDealTimerText", 1, typeof(Text));
                }
                // The gacha row template has a free area and a pay area.
                var row = Children(prefabs, "gachaShopRowPrefab", 1, typeof(ShopGachaRowControl));
                var free = Children(row, "freeArea", 1);
                Named(free, typeof(Text), "freeReadyText", "freeNextInText", "freeNextInTimerText");
                Children(free, "freeCocButton", 1, typeof(CocButton));
                var pay = Children(row, "payArea", 1);
                // "pay1" and "payMore" each get a label text, a button and a price text.
                foreach (var price in new[] { "pay1", "payMore" })
                {
                    Children(pay, price + "Text", 1, typeof(Text));
                    Children(pay, price + "CocButton", 1, typeof(CocButton));
                    Children(pay, price + "PriceText", 1, typeof(Text));
                }
                Children(Children(row, "gachaMultipleBonusGameObject", 1), "gachaMultipleBonusText", 1, typeof(Text));
                // The gacha info: a button a summon row, its click wired in the scene.
                for (var i = 0; i < EconomyManager.Instance.GetGachasCount(); i++)
                {
                    // The copy gives each listener its own index. A C# for loop shares one counter
                    // across iterations, so capturing i would leave every button seeing its final
                    // value.
                    var gacha = i;
                    // A click shows the gacha info popup for that row's index.
                    Children(view, "gachaInfoButton", 1, typeof(Button)).GetComponent<Button>().onClick.AddListener(() => PopupsScreenController.GachaInfoPopup.Show(true, true, gacha));
                }
            };
            ScreenScene("SCR_BuilderPrestige", typeof(BuilderPanelPrestigeScreenController), typeof(BuilderPanelPrestigeScreenView));
            SceneManager.Table["SCR_BuilderSkillTree"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderSkillTreeScreenController), typeof(BuilderSkillTreeScreenView), true);
                // The pages, their ControlInputs and their Buttons are each NumMetaSkillsPages
                // long.
                Children(view, "pageGameObjects", BuilderSkillTreeScreenView.NumMetaSkillsPages);
                Children(view, "pageSelectControlInputs", BuilderSkillTreeScreenView.NumMetaSkillsPages, typeof(ControlInput));
                Children(view, "pageSelectButtons", BuilderSkillTreeScreenView.NumMetaSkillsPages, typeof(Button));
                // One node is made per meta skill, the count coming from
                // EconomyManager.Instance.GetMetaSkillsCount().
                Children(view, "metaSkillNodes", EconomyManager.Instance.GetMetaSkillsCount(), typeof(MetaSkillTreeNode));
                var refund = Children(view, "refundControlInput", 1, typeof(Button)).GetComponent<Button>();
                // FindObjectOfType finds the controller that ScreenObjects made at the start of
                // this same lambda. The listener is therefore bound to this scene's controller.
                refund.onClick.AddListener(UnityEngine.Object.FindObjectOfType<BuilderSkillTreeScreenController>().ShowRefundPopup);
            };
            SceneManager.Table["SCR_Popups"] = () =>
            {
                var view = ScreenObjects(typeof(PopupsScreenController), typeof(PopupsScreenView), true);
                // The reward template sits under the Prefabs holder of the gacha info popup, not
                // under the view itself.
                var reward = Children(Prefab(Children(view, "gachaInfoPopup", 1, typeof(PopupGachaInfo))), "rewardControlPrefab", 1, typeof(GachaInfoPanelRewardControl));
                Children(Children(reward, "itemReward", 1), "itemRewardImage", 1, typeof(Image));
                var affinity = Children(view, "affinityBonusPopup", 1, typeof(PopupAffinityBonus));
                Children(affinity, "affinityHeroTexts", 1, typeof(Text));
                Children(affinity, "affinityBonusTexts", 1, typeof(Text));
                // The fast-forward popup holds one reward text.
                Children(Children(view, "resultFastForwardPopup", 1, typeof(PopupResultFastForward)), "rewardText", 1, typeof(Text));
            };
            SceneManager.Table["SCR_Tutorial"] = () =>
            {
                // Each text and check under the panel or container that the view shows and hides; the overlay's parts start
                // hidden, as the steps show each when they need it.
                var view = ScreenObjects(typeof(TutorialScreenController), typeof(TutorialScreenView), true);
                // The screen mask carries a ControlInput.
                Children(view, "screenMask", 1, typeof(ControlInput));
                Named(view, typeof(Image), "graphicMask", "pointer");
                Named(view, typeof(Text), "bigInfoText", "smallInfoText");
                Children(view, "screenBackground", 1);
                Children(view, "prefightMask", 1);
                Children(Children(view, "messagePanel", 1), "messageText", 1, typeof(Text));
                // Five interstitial objects are made, with no components.
                Children(view, "interstitials", 5);
                var missions = Children(view, "missionPanel", 1, typeof(Image));
                Children(missions, "missionInfoText", 1, typeof(Text));
                Children(missions, "missionResultText", 1, typeof(Text));
                Children(missions, "missionCheck", 1, typeof(Image));
                // Each mission gets an Image container holding a check, a name and a text. The
                // names are built from the mission, as in "winBattleCheck".
                foreach (var mission in new[] { "orbRecollection", "purchaseUpgrade", "recruitUnits", "winBattle" })
                {
                    var container = Children(view, mission + "Container", 1, typeof(Image));
                    Children(container, mission + "Check", 1, typeof(Image));
                    Children(container, mission + "Name", 1, typeof(Text));
                    Children(container, mission + "Text", 1, typeof(Text));
                }
                // The loop deactivates only the direct children of the view, after every part has
                // been built. The view itself stays active.
                foreach (Transform part in view.transform)
                {
                    part.gameObject.SetActive(false);
                }
            };
        }

        // A warrior walks; its swing's blow lands halfway, and the swing ends with the clip.
        private static readonly RuntimeAnimatorController WarriorAnimations = Animations(
            Clip("Walk", 1f), Clip("Attack", 0.5f, ("OnMakeDamageFrameCallback", 0.25f), ("OnFinishAttackAnimationFrameCallback", 0.5f)));

        // A hero's swing, through the HeroAnimationHelper on its animator.
        private static readonly RuntimeAnimatorController HeroAnimations = Animations(
            Clip("Walk", 1f), Clip("Attack", 0.6f, ("OnMakeDamageFrameCallback", 0.3f), ("OnEndAttackAnimationFrameCallback", 0.6f)));

        /// <summary>
        /// The controller holds just the clips passed in, in the order given.
        /// </summary>
        private static RuntimeAnimatorController Animations(params AnimationClip[] clips)
        {
            // The warrior and hero controllers are built with this method; the explosion and runes
            // controllers use it too.
            return new RuntimeAnimatorController { animationClips = clips };
        }

        // A state's clip: its length and its animation events (the method each calls and when).
        private static AnimationClip Clip(string state, float length, params (string function, float time)[] events)
        {
            // The clip's name is the state's name, and its length is in seconds.
            var clip = new AnimationClip { name = state, length = length };
            foreach (var (function, time) in events)
            {
                // Events are added in the order given, each with a function name and a time in
                // seconds from the clip's start.
                clip.AddEvent(new AnimationEvent { functionName = function, time = time });
            }
            // The clip is returned to be placed in a controller or stored on a view field.
            return clip;
        }

        // The hero assets, one entry a hero type, each with its idle animation (a prefab, inactive).
        private static void HeroAssets(HeroAssetsManager manager)
        {
            // The entry type is a non-public nested class of HeroAssetsManager, so it is reached
            // by reflection.
            var entry = typeof(HeroAssetsManager).GetNestedType("HeroAssets", BindingFlags.NonPublic);
            var types = Enum.GetValues(typeof(PoolManager.HeroType));
            // The array has one slot per HeroType value.
            var assets = Array.CreateInstance(entry, types.Length);
            foreach (PoolManager.HeroType type in types)
            {
                // Passing true lets Activator use the nested type's non-public constructor.
                var asset = Activator.CreateInstance(entry, true);
                Set(asset, "hero", type);
                // Each call to Prefab makes a new inactive "Prefabs" holder under the manager, so
                // each hero type gets its own holder with one idle sprite, named like
                // "<type>Idle".
                Set(asset, "heroIdleAnimation", Children(Prefab(manager.gameObject), type + "Idle", 1, typeof(SpriteRenderer)));
                // Each asset goes in the slot at the hero type's number. This needs the HeroType
                // values to run from 0 to one less than their count; a larger value makes SetValue
                // throw.
                assets.SetValue(asset, (int)type);
            }
            // The filled array replaces "_heroAssetsReferences" as a whole.
            Set(manager, "_heroAssetsReferences", assets);
        }

        // The holder of a prefab's template: inactive, as a prefab asset never plays; its clones play.
        private static GameObject Prefab(GameObject parent)
        {
            // Every call makes a new "Prefabs" child, even when the parent already has one.
            var holder = Children(parent, "Prefabs", 1);
            // Objects under the inactive holder are inactive in the hierarchy, so the templates
            // never run themselves.
            holder.SetActive(false);
            return holder;
        }

        // Hero cards: the dead state holds its timer and the life bar its fill, as the card toggles them.
        private static void Cards(GameObject parent, string name, int count)
        {
            // Each card carries a HeroCardControl and an Image, and holds its dead-state timer and
            // life bar image two levels down.
            for (var i = 0; i < count; i++)
            {
                var card = Children(parent, name, 1, typeof(HeroCardControl), typeof(Image));
                Children(Children(card, "deadStateGameObject", 1), "deadStateTimer", 1, typeof(Text));
                Children(Children(card, "lifeBar", 1), "lifeBarImage", 1, typeof(Image));
            }
        }

        // One object a name under the parent, each with the component.
        private static void Named(GameObject parent, Type component, params string[] names)
        {
            // Names are created in the order given, each with the same single component type.
            foreach (var name in names)
            {
                Children(parent, name, 1, component);
            }
        }

        // A screen's scene: its controller, and its view (a UI view on a RectTransform, the world views not).
        private static void ScreenScene(string scene, Type controller, Type view, bool ui = true)
        {
            // The lambda keeps the three arguments and builds a new controller and view on each
            // load of the scene.
            SceneManager.Table[scene] = () => ScreenObjects(controller, view, ui);
        }

        private static GameObject ScreenObjects(Type controller, Type view, bool ui)
        {
            // The controller is a plain root object, never under a RectTransform, named after its
            // type.
            new GameObject(controller.Name, controller);
            // When ui is true the view gets a RectTransform, so every object Children places
            // beneath it gets one as well.
            return new GameObject(view.Name, ui ? new[] { typeof(RectTransform), view } : new[] { view });
        }

        // A pool's prefab: an inactive object under the pool manager, named after the pool, one of it in the pool to begin.
        private static GameObject Pool(PoolManager pools, PoolObjType type, params Type[] components)
        {
            // The prefab is named after the pool's enum value and built with the given components.
            var prefab = new GameObject(type.ToString(), components);
            // The prefab is deactivated before it is parented to the pool manager, so it never
            // runs as a live object.
            prefab.SetActive(false);
            prefab.transform.SetParent(pools.transform, false);
            // Each pool holds a single prefab entry with amount 1.
            var prefabs = new List<PoolManager.PoolData.PrefabData> { new PoolManager.PoolData.PrefabData { prefab = prefab, amount = 1 } };
            // The entry is appended to poolList, so Register must have set that list first.
            pools.poolList.Add(new PoolManager.PoolData { type = type, prefabs = prefabs });
            return prefab;
        }

        // An inspector value: the serialized field of that name, set on the component (or the class it derives from).
        private static void Set(object target, string field, object value)
        {
            // GetField with NonPublic does not return a private field declared on a base class, so
            // the search climbs the type chain itself.
            FieldInfo info = null;
            // The search stops at the first class that declares the name. If no class does, type
            // becomes null after object, and the next GetField throws a NullReferenceException.
            for (var type = target.GetType(); info == null; type = type.BaseType) info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The value is written as given, so it must match the field's type or SetValue throws.
            info.SetValue(target, value);
        }

        // A path of the view: one straight Bezier segment, its control points a third of the way apart.
        private static void Path(GameObject view, string name, Vector3 from, Vector3 to)
        {
            // For example, a path from (-4, -1, 0) to (0, -4, 0) gets control points (-2.67, -2,
            // 0) and (-1.33, -3, 0), which makes a straight line.
            var points = new[] { from, Vector3.Lerp(from, to, 1f / 3), Vector3.Lerp(from, to, 2f / 3), to };
            // The four points are written to the spline's "_points" field on a new child of the
            // view.
            Set(Children(view, name, 1, typeof(BezierSpline)).GetComponent<BezierSpline>(), "_points", points);
        }

        // Objects under the parent, named after the serialized field (or array) of the parent that they fill.
        private static GameObject Children(GameObject parent, string name, int count, params Type[] components)
        {
            // With a count of 0 nothing is made and null is returned. Otherwise the last child
            // made is returned.
            GameObject child = null;
            for (var i = 0; i < count; i++)
            {
                // A RectTransform is appended only when the parent's transform is a RectTransform.
                // This is how UI views pass RectTransforms down their whole tree, while world
                // views pass none.
                child = new GameObject(name, parent.transform is RectTransform ? components.Append(typeof(RectTransform)).ToArray() : components);
                // SetParent with false keeps each child's local position, so positions set
                // afterwards through transform.position are world positions.
                child.transform.SetParent(parent.transform, false);
            }
            // When several children are made, only the last is returned. Callers that need all of
            // them, like the page arrays, collect them from the parent instead.
            return child;
        }
    }
}
