// The scene table: for the boot scene and each screen's scene, the objects it holds (a name, a tag where the code
// compares tags, a collider where the code raycasts, the component types), and the pools' prefabs. No art, and only
// the inspector values a job needs (path points, a unit's type): the engine stand-in gives each null serialized
// reference a blank object when the scene loads. An object placed under a script and named after one of its
// serialized fields (or arrays) is what that field holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClashOfClickers;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using ClashOfClickers.UI;
using PluginsTemplate.Managers;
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
                Set(Pool(pools, PoolObjType.Villager, typeof(BuilderVillager), typeof(SpriteControl), typeof(Animator)).GetComponent<BuilderUnits>(), "_type", BuilderUnits.UnitType.Villager);
                Pool(pools, PoolObjType.BuilderAllyA, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator));
                Set(Pool(pools, PoolObjType.BuilderAllyB, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator)).GetComponent<BuilderUnits>(), "_type", BuilderUnits.UnitType.BuilderAllyB);
                Set(Pool(pools, PoolObjType.BuilderAllyC, typeof(BuilderAlly), typeof(SpriteControl), typeof(Animator)).GetComponent<BuilderUnits>(), "_type", BuilderUnits.UnitType.BuilderAllyC);
                var crow = Pool(pools, PoolObjType.BuilderCrow, typeof(Crow), typeof(SpriteControl), typeof(Animator), typeof(Collider));
                crow.tag = "Crow";
                Set(crow.GetComponent<BuilderUnits>(), "_type", BuilderUnits.UnitType.Crow);
                Pool(pools, PoolObjType.BuilderFXBoard, typeof(BuilderFX));
                foreach (var type in new[] { PoolObjType.AllyA, PoolObjType.AllyB, PoolObjType.AllyC })
                {
                    Pool(pools, type, typeof(WarriorAlly), typeof(SpriteControl), typeof(Animator), typeof(Rigidbody2D), typeof(CircleCollider2D)).tag = "AllyUnit";
                }
                foreach (var type in new[] { PoolObjType.EnemyA, PoolObjType.EnemyB, PoolObjType.EnemyC })
                {
                    Pool(pools, type, typeof(WarriorEnemy), typeof(SpriteControl), typeof(Animator), typeof(Rigidbody2D), typeof(CircleCollider2D)).tag = "EnemyUnit";
                }
                foreach (var type in new[] { PoolObjType.BattleFXFight, PoolObjType.BattleBattleDead, PoolObjType.BattleHeroDead, PoolObjType.BattleHeroDamageAlly, PoolObjType.BattleHeroDamageEnemy })
                {
                    Pool(pools, type, typeof(FinishFX));
                }
                Pool(pools, PoolObjType.SkullsAllyFX, typeof(SkullsFX));
                Pool(pools, PoolObjType.SkullsEnemyFX, typeof(SkullsFX));
                Pool(pools, PoolObjType.HealingFX, typeof(HealingFX));
                Pool(pools, PoolObjType.MeteorFX, typeof(MeteorFX));
                Pool(pools, PoolObjType.PondFX, typeof(PondFX));
                Pool(pools, PoolObjType.HaloFX, typeof(HaloFX));
                Pool(pools, PoolObjType.ResurrectDeadFX, typeof(ResurrectionDeadFX));
                Pool(pools, PoolObjType.ResurrectionBuddyAlly, typeof(ResurrectionBuddyFX));
                Pool(pools, PoolObjType.ResurrectionBuddyEnemy, typeof(ResurrectionBuddyFX));
                for (var type = PoolObjType.NotificationElementText; type <= PoolObjType.NotificationCriticTotemInventoryItem; type++)
                {
                    Pool(pools, type, typeof(NotificationElement));
                }
                new GameObject("GameBuilderManager", typeof(GameBuilderManager), typeof(BuilderVillagersSpawnManager), typeof(BuilderAlliesSpawnManager),
                    typeof(NotificationSpawnManager), typeof(BuilderCrowRewardSpawnManager), typeof(FXBuilderSpawnManager), typeof(BuilderVillagersManager));
                new GameObject("GameBattleManager", typeof(GameBattleManager), typeof(AlliesSpawnManager), typeof(EnemiesSpawnManager), typeof(HeroAlliesSpawnManager),
                    typeof(HeroEnemiesSpawnManager), typeof(NotificationSpawnManager), typeof(FXBattleSpawnManager), typeof(FXPowerUpsSpawnManager));
                new GameObject("GachaManager", typeof(GachaManager));
                new GameObject("HeroAssetsManager", typeof(HeroAssetsManager));
                new GameObject("HeroSkillsAssetsManager", typeof(HeroSkillsAssetsManager));
                new GameObject("ItemsAssetsManager", typeof(ItemsAssetsManager));
                var achievements = new GameObject("LeaderboardAchievementsManager", typeof(LeaderboardAchievementsManager)).GetComponent<LeaderboardAchievementsManager>();
                Set(achievements, "_leaderboardId", "stage");
                Set(achievements, "_achievementsId", Enum.GetNames(typeof(LeaderboardAchievementsManager.Achieve)));
                new GameObject("LocalNotificationsManager", typeof(LocalNotificationsManager));
                Set(new GameObject("InAppsManager", typeof(InAppsManager)).GetComponent<InAppsManager>(), "_delayInit", true);
                new GameObject("TutorialData", typeof(TutorialData));
            };
            SceneManager.Table["SCR_Builder"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderScreenController), typeof(BuilderScreenView), false);
                Children(view, "templeSpriteRenderer", 5, typeof(SpriteRenderer));
                var ship = new Vector3(0, -4, 0);
                Path(view, "pathsBuildingA", new Vector3(-4, -1, 0), ship);
                Path(view, "pathsBuildingA", new Vector3(-5, -2, 0), ship);
                Path(view, "pathsBuildingB", new Vector3(0, -1, 0), ship);
                Path(view, "pathsBuildingC", new Vector3(4, -1, 0), ship);
                Path(view, "pathsCrow", new Vector3(-10, 3, 0), new Vector3(10, 3, 0));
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
                foreach (var goal in new[] { "gloalAlly", "gloalEnemy", "gloalMid" })
                {
                    Children(view, goal, 2);
                }
            };
            ScreenScene("SCR_BattleHUD", typeof(BattleHUDScreenController), typeof(BattleHUDScreenView));
            ScreenScene("SCR_BattleResult", typeof(BattleResultScreenController), typeof(BattleResultScreenView));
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
            SceneManager.Table["SCR_BuilderMerchant"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderMerchantScreenController), typeof(BuilderMerchantScreenView), true);
                Set(view.GetComponent<BuilderMerchantScreenView>(), "_maximumNumberOfferings", 5);
                var reward = Children(view, "rewardObject", 1);
                Children(reward, "rewardControlInput", 1, typeof(ControlInput));
                Children(reward, "chest", 1, typeof(Image), typeof(Animator));
                Children(reward, "reward2xButton", 1, typeof(ControlInput));
                Children(reward, "tapToOpen", 1);
                Children(reward, "screenFlash", 1, typeof(Animation));
                var description = Children(reward, "rewardDescription", 1);
                Children(description, "rewardDescriptionText", 1, typeof(Text));
                Children(description, "rewardDescriptionIcon", 1, typeof(Image));
                Children(description, "rewardDescriptionValue", 1, typeof(Text));
            };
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
            ScreenScene("SCR_BuilderReward", typeof(BuilderRewardScreenController), typeof(BuilderRewardScreenView));
            SceneManager.Table["SCR_BuilderShopMain"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderShopMainScreenController), typeof(BuilderShopMainScreenView), true);
                var pages = Enumerable.Range(0, BuilderShopMainScreenView.NumShopPages).Select(i => Children(view, "pageGameObjects", 1)).ToArray();
                Children(view, "pageSelectButtons", BuilderShopMainScreenView.NumShopPages, typeof(CocButton));
                Children(pages[0], "gachaPanelContentTransform", 1);
                Children(pages[1], "itemsPanelContentTransform", 1);
                var itemsRow = Prefab(view, "shopItemsRowPrefab", typeof(ShopItemsRowControl));
                var dealRoot = Children(itemsRow, "dealRoot", 1);
                Children(dealRoot, "payDealButton", 1, typeof(CocButton));
                foreach (var text in new[] { "dealNumberItemsUnits", "dealPriceItemsUnits", "dealTimer" })
                {
                    Children(dealRoot, text, 1, typeof(Text));
                }
                for (var i = 0; i < 5; i++)
                {
                    var gemDealRoot = Children(Children(pages[2], "shopGemsRowControls", 1, typeof(ShopGemsRowControl)), "gemDealRoot", 1);
                    Children(gemDealRoot, "gemDealPercentText", 1, typeof(Text));
                    Children(gemDealRoot, "gemDealTimerText", 1, typeof(Text));
                }
            };
            ScreenScene("SCR_BuilderPrestige", typeof(BuilderPanelPrestigeScreenController), typeof(BuilderPanelPrestigeScreenView));
            SceneManager.Table["SCR_BuilderSkillTree"] = () =>
            {
                var view = ScreenObjects(typeof(BuilderSkillTreeScreenController), typeof(BuilderSkillTreeScreenView), true);
                Children(view, "pageGameObjects", BuilderSkillTreeScreenView.NumMetaSkillsPages);
                Children(view, "pageSelectControlInputs", BuilderSkillTreeScreenView.NumMetaSkillsPages, typeof(ControlInput));
                Children(view, "pageSelectButtons", BuilderSkillTreeScreenView.NumMetaSkillsPages, typeof(Button));
                Children(view, "metaSkillNodes", EconomyManager.Instance.GetMetaSkillsCount(), typeof(MetaSkillTreeNode));
                var refund = Children(view, "refundControlInput", 1, typeof(Button)).GetComponent<Button>();
                refund.onClick.AddListener(UnityEngine.Object.FindObjectOfType<BuilderSkillTreeScreenController>().ShowRefundPopup);
            };
            SceneManager.Table["SCR_Popups"] = () =>
            {
                var view = ScreenObjects(typeof(PopupsScreenController), typeof(PopupsScreenView), true);
                Children(Children(view, "resultFastForwardPopup", 1, typeof(PopupResultFastForward)), "rewardText", 1, typeof(Text));
            };
            ScreenScene("SCR_Tutorial", typeof(TutorialScreenController), typeof(TutorialScreenView));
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

        // A prefab template of the view: an inactive holder keeps it from playing, as an asset never plays.
        private static GameObject Prefab(GameObject view, string name, params Type[] components)
        {
            var holder = Children(view, "Prefabs", 1);
            holder.SetActive(false);
            return Children(holder, name, 1, components);
        }

        // An inspector value: the serialized field of that name, set on the component (or the class it derives from).
        private static void Set(object target, string field, object value)
        {
            var type = target.GetType();
            while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) type = type.BaseType;
            type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        // A path of the view: one straight Bezier segment, its control points a third of the way apart.
        private static void Path(GameObject view, string name, Vector3 from, Vector3 to)
        {
            var points = new[] { from, Vector3.Lerp(from, to, 1f / 3), Vector3.Lerp(from, to, 2f / 3), to };
            Set(Children(view, name, 1, typeof(BezierSpline)).GetComponent<BezierSpline>(), "_points", points);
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
