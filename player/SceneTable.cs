// The scene table: for the boot scene and each screen's scene, the objects it holds (a name, a tag where the code
// compares tags, a collider where the code raycasts, the component types), and the pools' prefabs. No art, and only
// the values a job needs (positions, archetypes, animation clips and their events): the engine stand-in gives each
// null serialized reference a blank object when the scene loads. An object placed under a script and named after one
// of its serialized fields (or arrays) is what that field holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClashOfClickers;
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
        public static void Register()
        {
            SceneManager.Table[Session.BootScene] = () =>
            {
                new GameObject("Main Camera", typeof(Camera), typeof(Animation)).tag = "MainCamera";
                new GameObject("EventSystem", typeof(EventSystem));
                new GameObject("InputManager", typeof(InputManager));
                new GameObject("Startup", typeof(Startup));
                new GameObject("Loading", typeof(RectTransform), typeof(Loading));
                var pools = new GameObject("PoolManager", typeof(PoolManager)).GetComponent<PoolManager>();
                pools.poolList = new List<PoolManager.PoolData>();
                Pool(pools, PoolObjType.Villager, typeof(BuilderVillager), typeof(SpriteControl), typeof(Animator));
                Pool(pools, PoolObjType.BuilderAllyA, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator));
                Pool(pools, PoolObjType.BuilderAllyB, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator));
                Pool(pools, PoolObjType.BuilderAllyC, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator));
                Pool(pools, PoolObjType.BuilderCrow, typeof(Crow), typeof(SpriteControl), typeof(Animator), typeof(Collider)).tag = "Crow";
                Pool(pools, PoolObjType.BuilderFXBoard, typeof(BuilderFX));
                // A warrior's sprite wakes before its fighter, which reads the animator on enable; each prefab fights as its archetype.
                foreach (var arquetype in new[] { Fighter.FighterArquetype.A, Fighter.FighterArquetype.B, Fighter.FighterArquetype.C })
                {
                    var ally = Pool(pools, PoolObjType.AllyA + (int)arquetype, typeof(SpriteControl), typeof(Animator), typeof(WarriorAlly), typeof(Rigidbody2D), typeof(CircleCollider2D));
                    ally.tag = "AllyUnit";
                    ally.GetComponent<Fighter>().Arquetype = arquetype;
                    ally.GetComponent<Animator>().runtimeAnimatorController = WarriorAnimations;
                    var enemy = Pool(pools, PoolObjType.EnemyA + (int)arquetype, typeof(SpriteControl), typeof(Animator), typeof(WarriorEnemy), typeof(Rigidbody2D), typeof(CircleCollider2D));
                    enemy.tag = "EnemyUnit";
                    enemy.GetComponent<Fighter>().Arquetype = arquetype;
                    enemy.GetComponent<Animator>().runtimeAnimatorController = WarriorAnimations;
                }
                foreach (var type in new[] { PoolObjType.BattleFXFight, PoolObjType.BattleBattleDead, PoolObjType.BattleHeroDead, PoolObjType.BattleHeroDamageAlly, PoolObjType.BattleHeroDamageEnemy })
                {
                    Pool(pools, type, typeof(FinishFX));
                }
                Pool(pools, PoolObjType.SkullsAllyFX, typeof(SkullsFX));
                Pool(pools, PoolObjType.SkullsEnemyFX, typeof(SkullsFX));
                Pool(pools, PoolObjType.HealingFX, typeof(HealingFX));
                // The meteor's explosion and the pond's runes end through their clips' events.
                var explosion = Children(Pool(pools, PoolObjType.MeteorFX, typeof(MeteorFX)), "explosion", 1, typeof(Animator), typeof(MeteorFXEventHelper));
                explosion.GetComponent<Animator>().runtimeAnimatorController = Animations(Clip("Explosion", 0.5f, ("OnFxFinished", 0.5f)));
                var pond = Pool(pools, PoolObjType.PondFX, typeof(PondFX));
                Children(pond, "pond", 1, typeof(SpriteRenderer));
                var runes = Children(pond, "runes", 1, typeof(Animator), typeof(PondFXEventHelper));
                runes.GetComponent<Animator>().runtimeAnimatorController = Animations(Clip("Runes", 1f, ("OnPondCooldownFinished", 0.5f), ("OnRunesAnimationFinished", 1f)));
                Pool(pools, PoolObjType.HaloFX, typeof(HaloFX));
                Pool(pools, PoolObjType.ResurrectDeadFX, typeof(ResurrectionDeadFX));
                Pool(pools, PoolObjType.ResurrectionBuddyAlly, typeof(ResurrectionBuddyFX));
                Pool(pools, PoolObjType.ResurrectionBuddyEnemy, typeof(ResurrectionBuddyFX));
                for (var type = PoolObjType.NotificationElementText; type <= PoolObjType.NotificationCriticTotemInventoryItem; type++)
                {
                    Pool(pools, type, typeof(NotificationElement));
                }
                // Each hero type's prefab: a sprite over a back and a front armature, each with its animator.
                pools.heroList = new List<PoolManager.HeroData>();
                var lifeBar = Prefab(pools.gameObject, "LifeBar", typeof(Transform)).gameObject;
                Children(lifeBar, "LifeBarFore", 1);
                Children(Children(lifeBar, "CanvasNumber", 1), "Text", 1, typeof(Text));
                foreach (PoolManager.HeroType type in Enum.GetValues(typeof(PoolManager.HeroType)))
                {
                    var hero = new GameObject(type.ToString(), typeof(HeroSpriteControl), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(HeroBattleLife));
                    Set(hero.GetComponent<HeroBattleLife>(), "_lifeBar", lifeBar);
                    hero.SetActive(false);
                    hero.transform.SetParent(pools.transform, false);
                    foreach (var side in new[] { "back", "front" })
                    {
                        var animator = Children(hero, side + "Animator", 1, typeof(Animator), typeof(HeroAnimationHelper));
                        animator.GetComponent<Animator>().runtimeAnimatorController = HeroAnimations;
                        Children(animator, side + "DragonBones", 1, typeof(DragonBoneArmature), typeof(MeshRenderer));
                    }
                    var data = new PoolManager.HeroData();
                    Set(data, "_type", type);
                    Set(data, "_prefab", hero);
                    pools.heroList.Add(data);
                }
                new GameObject("GameBuilderManager", typeof(GameBuilderManager), typeof(BuilderVillagersSpawnManager), typeof(BuilderAlliesSpawnManager),
                    typeof(NotificationSpawnManager), typeof(BuilderCrowRewardSpawnManager), typeof(FXBuilderSpawnManager), typeof(BuilderVillagersManager));
                new GameObject("GameBattleManager", typeof(GameBattleManager), typeof(AlliesSpawnManager), typeof(EnemiesSpawnManager), typeof(HeroAlliesSpawnManager),
                    typeof(HeroEnemiesSpawnManager), typeof(NotificationSpawnManager), typeof(FXBattleSpawnManager), typeof(FXPowerUpsSpawnManager));
                new GameObject("AIManager", typeof(AIManager));
                new GameObject("BattleData", typeof(BattleData));
                new GameObject("GachaManager", typeof(GachaManager));
                HeroAssets(new GameObject("HeroAssetsManager", typeof(HeroAssetsManager)).GetComponent<HeroAssetsManager>());
                new GameObject("HeroSkillsAssetsManager", typeof(HeroSkillsAssetsManager));
                new GameObject("ItemsAssetsManager", typeof(ItemsAssetsManager));
                new GameObject("LeaderboardAchievementsManager", typeof(LeaderboardAchievementsManager));
                new GameObject("InAppsManager", typeof(InAppsManager));
                new GameObject("TutorialData", typeof(TutorialData));
            };
            SceneManager.Table["SCR_Builder"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderScreenController), typeof(BuilderScreenView), false);
                Children(view, "templeSpriteRenderer", 5, typeof(SpriteRenderer));
                Children(view, "pathsBuildingA", 2, typeof(BezierSpline));
                Children(view, "pathsBuildingB", 1, typeof(BezierSpline));
                Children(view, "pathsBuildingC", 1, typeof(BezierSpline));
                Children(view, "pathsCrow", 1, typeof(BezierSpline));
                Children(view, "totemTransform", 1, typeof(Image));
                Children(view, "buildingSprites", 3, typeof(Image));
                Children(Children(view, "builderVillagersPositions", 1), "villagerPosition", EconomyManager.GlobalParameters.NumberOfVillagers);
                foreach (var zone in new[] { "TapZone", "BuildingA", "BuildingB", "BuildingC", "Ship", "Merchant" })
                {
                    new GameObject(zone, typeof(Collider)).tag = zone;
                }
            };
            SceneManager.Table["SCR_Battle"] = () =>
            {
                var view = ScreenObjects(typeof(BattleScreenController), typeof(BattleScreenView), false);
                Children(view, "terrainSetup", 1, typeof(BattleEnvironmentSetup), typeof(MeshRenderer));
                // The battlefield: the allies' base at the bottom, the enemies' at the top, each goal a line of two ends.
                foreach (var (goal, y) in new[] { ("gloalAlly", -8f), ("gloalEnemy", 8f), ("gloalMid", 0f) })
                {
                    foreach (var x in new[] { -3f, 3f })
                    {
                        Children(view, goal, 1).transform.position = new Vector3(x, y, 0f);
                    }
                }
            };
            SceneManager.Table["SCR_BattleHUD"] = () =>
            {
                var view = ScreenObjects(typeof(BattleHUDScreenController), typeof(BattleHUDScreenView), true);
                // Each enemy hero's two skill icons on each row: the skills that hit the player and those that help the enemy.
                Children(view, "enemySkillsAffectingPlayerImages", 6, typeof(SkillIconControl));
                Children(view, "enemySkillsAffectingEnemyImages", 6, typeof(SkillIconControl));
            };
            SceneManager.Table["SCR_BattleResult"] = () =>
            {
                var view = ScreenObjects(typeof(BattleResultScreenController), typeof(BattleResultScreenView), true);
                Children(Children(view, "victoryElementsGameObject", 1), "victoryText", 1, typeof(Text));
                Children(Children(view, "defeatElementsGameObject", 1), "defeatText", 1, typeof(Text));
                for (var i = 0; i < 3; i++)
                {
                    var card = Children(view, "heroCardControlsParent", 1);
                    Children(card, "heroCardControls", 1, typeof(HeroCardControl));
                    Children(Children(card, "skillsBackgrounds", 1), "skillIcon", 3, typeof(SkillIconControl));
                }
            };
            SceneManager.Table["SCR_BuilderHUD"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderHUDScreenController), typeof(BuilderHUDScreenView), true);
                Children(Children(view, "backButtonPanel", 1, typeof(Image)), "backButton", 1, typeof(ControlInput));
                Children(Children(view, "buildingCharactersWidget", 1), "buildingCharacter", 3, typeof(Image));
                Children(view, "buildingCharactersImages", 3, typeof(Image));
                Children(view, "buildingCharactersLocks", 3, typeof(Image));
                foreach (var building in new[] { "A", "B", "C" })
                {
                    Children(view, "balanceFrameImages" + building, 3);
                }
            };
            SceneManager.Table["SCR_BuilderHUDMenu"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderHUDMenuScreenController), typeof(BuilderHUDMenuScreenView), true);
                foreach (var button in new[] { "Prestige", "Upgrades", "Ship", "Heroes", "Shop" })
                {
                    Children(view, "button" + button + "ControlInput", 1, typeof(ControlInput), typeof(Button), typeof(Image));
                }
            };
            SceneManager.Table["SCR_BuilderPanelUpgrades"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderPanelUpgradesScreenController), typeof(BuilderPanelUpgradesScreenView), true);
                var row = Children(Children(view, "Prefabs", 1), "upgradeRowPrefab", 1, typeof(UpgradeRowControl));
                row.transform.parent.gameObject.SetActive(false);
                var panel = Children(view, "upgradePanel", 1, typeof(UpgradePanelControl));
                for (var i = 0; i < 5; i++)
                {
                    var icon = Children(row, "upgradePerksIconImageList", 1, typeof(Image));
                    Children(icon, "upgradePerksIconBlackBGList", 1, typeof(Image));
                    Children(icon, "upgradePerksIconTextList", 1, typeof(Text));
                    Children(Children(panel, "perksIcons", 1, typeof(Image)), "perksLocks", 1);
                    Children(panel, "perksDescriptions", 1, typeof(Text));
                }
            };
            ScreenScene("SCR_BuilderShipUpgrades", typeof(BuilderShipUpgradesScreenController), typeof(BuilderShipUpgradesScreenView));
            ScreenScene("SCR_BuilderPanelHeroes", typeof(BuilderPanelHeroesScreenController), typeof(BuilderPanelHeroesScreenView));
            SceneManager.Table["SCR_BuilderHeroInfo"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderHeroInfoScreenController), typeof(BuilderHeroInfoScreenView), true);
                Children(view, "pageGameObjects", BuilderHeroInfoScreenView.NumHeroPages);
            };
            ScreenScene("SCR_BuilderMerchant", typeof(BuilderMerchantScreenController), typeof(BuilderMerchantScreenView));
            ScreenScene("SCR_BuilderGacha", typeof(BuilderGachaScreenController), typeof(BuilderGachaScreenView));
            SceneManager.Table["SCR_BuilderPrefight"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderPrefightScreenController), typeof(BuilderPrefightScreenView), true);
                Children(view, "signalBalanceAnchors", 2);
                Children(view, "backgroundGraphic", 1, typeof(Image));
                Children(view, "hwpGraphic", 1, typeof(Image));
                for (var i = 1; i <= 3; i++)
                {
                    Children(Children(view, "deckCardGameObject" + i, 1), "deckCardControl" + i, 1, typeof(HeroCardControl));
                    Children(Children(view, "giveItemControlInput", 1, typeof(ControlInput)), "giveItemText", 1, typeof(Text));
                    Children(Children(view, "hwpCardGameObjects", 1), "hwpCardControls", 1, typeof(HeroCardControl));
                    Children(Children(view, "hwpGiveItemControlInput", 1, typeof(ControlInput)), "hwpGiveItemIconImages", 1, typeof(Image));
                }
            };
            SceneManager.Table["SCR_BuilderReward"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderRewardScreenController), typeof(BuilderRewardScreenView), true);
                Children(Children(view, "rewardBaseRectTransform", 1), "rewardPiecesRigidbody", 5, typeof(Rigidbody2D));
                Children(Children(view, "skillsContentParent", 1), "skillIconControls", 6, typeof(SkillIconControl));
            };
            SceneManager.Table["SCR_BuilderShopMain"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderShopMainScreenController), typeof(BuilderShopMainScreenView), true);
                Children(view, "pageGameObjects", BuilderShopMainScreenView.NumShopPages);
                Children(view, "pageSelectButtons", BuilderShopMainScreenView.NumShopPages, typeof(CocButton));
                Children(view, "shopGemsRowControls", 5, typeof(ShopGemsRowControl));
            };
            ScreenScene("SCR_BuilderPrestige", typeof(BuilderPanelPrestigeScreenController), typeof(BuilderPanelPrestigeScreenView));
            SceneManager.Table["SCR_BuilderSkillTree"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderSkillTreeScreenController), typeof(BuilderSkillTreeScreenView), true);
                Children(view, "pageGameObjects", BuilderSkillTreeScreenView.NumMetaSkillsPages);
                Children(view, "pageSelectControlInputs", BuilderSkillTreeScreenView.NumMetaSkillsPages, typeof(ControlInput));
                Children(view, "pageSelectButtons", BuilderSkillTreeScreenView.NumMetaSkillsPages, typeof(Button));
                Children(view, "metaSkillNodes", EconomyManager.Instance.GetMetaSkillsCount(), typeof(MetaSkillTreeNode));
            };
            ScreenScene("SCR_Popups", typeof(PopupsScreenController), typeof(PopupsScreenView));
            ScreenScene("SCR_Tutorial", typeof(TutorialScreenController), typeof(TutorialScreenView));
        }

        // A warrior walks; its swing's blow lands halfway, and the swing ends with the clip.
        private static readonly RuntimeAnimatorController WarriorAnimations = Animations(
            Clip("Walk", 1f), Clip("Attack", 0.5f, ("OnMakeDamageFrameCallback", 0.25f), ("OnFinishAttackAnimationFrameCallback", 0.5f)));

        // A hero's swing, through the HeroAnimationHelper on its animator.
        private static readonly RuntimeAnimatorController HeroAnimations = Animations(
            Clip("Walk", 1f), Clip("Attack", 0.6f, ("OnMakeDamageFrameCallback", 0.3f), ("OnEndAttackAnimationFrameCallback", 0.6f)));

        private static RuntimeAnimatorController Animations(params AnimationClip[] clips)
        {
            return new RuntimeAnimatorController { animationClips = clips };
        }

        // A state's clip: its length and its animation events (the method each calls and when).
        private static AnimationClip Clip(string state, float length, params (string function, float time)[] events)
        {
            var clip = new AnimationClip { name = state, length = length };
            foreach (var (function, time) in events)
            {
                clip.AddEvent(new AnimationEvent { functionName = function, time = time });
            }
            return clip;
        }

        // The hero assets, one entry a hero type, each with its idle animation (a prefab, inactive).
        private static void HeroAssets(HeroAssetsManager manager)
        {
            var entry = typeof(HeroAssetsManager).GetNestedType("HeroAssets", BindingFlags.NonPublic);
            var types = Enum.GetValues(typeof(PoolManager.HeroType));
            var assets = Array.CreateInstance(entry, types.Length);
            foreach (PoolManager.HeroType type in types)
            {
                var asset = Activator.CreateInstance(entry, true);
                Set(asset, "hero", type);
                Set(asset, "heroIdleAnimation", Prefab(manager.gameObject, type + "Idle", typeof(SpriteRenderer)).gameObject);
                assets.SetValue(asset, (int)type);
            }
            Set(manager, "_heroAssetsReferences", assets);
        }

        // A prefab's template: an inactive holder keeps it from playing; its clones play.
        private static Component Prefab(GameObject parent, string name, Type component, params Type[] others)
        {
            var holder = Children(parent, "Prefabs", 1);
            holder.SetActive(false);
            return Children(holder, name, 1, others.Prepend(component).ToArray()).GetComponent(component);
        }

        private static void Set(object target, string field, object value)
        {
            var type = target.GetType();
            while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) type = type.BaseType;
            type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        // A screen's scene: its controller, and its view (a UI view on a RectTransform, the world views not).
        private static void ScreenScene(string scene, Type controller, Type view, bool ui = true)
        {
            SceneManager.Table[scene] = () => ScreenObjects(controller, view, ui);
        }

        private static GameObject ScreenObjects(Type controller, Type view, bool ui)
        {
            new GameObject(controller.Name, controller);
            return new GameObject(view.Name, ui ? new[] { typeof(RectTransform), view } : new[] { view });
        }

        // A pool's prefab: an inactive object under the pool manager, named after the pool, one of it in the pool to begin.
        private static GameObject Pool(PoolManager pools, PoolObjType type, params Type[] components)
        {
            var prefab = new GameObject(type.ToString(), components);
            prefab.SetActive(false);
            prefab.transform.SetParent(pools.transform, false);
            var prefabs = new List<PoolManager.PoolData.PrefabData> { new PoolManager.PoolData.PrefabData { prefab = prefab, amount = 1 } };
            pools.poolList.Add(new PoolManager.PoolData { type = type, prefabs = prefabs });
            return prefab;
        }

        // Objects under the parent, named after the serialized field (or array) of the parent that they fill.
        private static GameObject Children(GameObject parent, string name, int count, params Type[] components)
        {
            GameObject child = null;
            for (var i = 0; i < count; i++)
            {
                child = new GameObject(name, parent.transform is RectTransform ? components.Append(typeof(RectTransform)).ToArray() : components);
                child.transform.SetParent(parent.transform, false);
            }
            return child;
        }
    }
}
