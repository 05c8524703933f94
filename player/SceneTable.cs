// The scene table: for the boot scene and each screen's scene, the objects it holds (a name, a tag where the code
// compares tags, a collider where the code raycasts, the component types). No positions, no art, no values: the
// engine stand-in gives each null serialized reference a blank object when the scene loads.
using System;
using ClashOfClickers;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using PluginsTemplate.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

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
                new GameObject("Startup", typeof(Startup));
                new GameObject("Loading", typeof(RectTransform), typeof(Loading));
                new GameObject("PoolManager", typeof(PoolManager));
                new GameObject("GameBuilderManager", typeof(GameBuilderManager), typeof(BuilderVillagersSpawnManager), typeof(BuilderAlliesSpawnManager),
                    typeof(NotificationSpawnManager), typeof(BuilderCrowRewardSpawnManager), typeof(FXBuilderSpawnManager), typeof(BuilderVillagersManager));
                new GameObject("GameBattleManager", typeof(GameBattleManager), typeof(AlliesSpawnManager), typeof(EnemiesSpawnManager), typeof(HeroAlliesSpawnManager),
                    typeof(HeroEnemiesSpawnManager), typeof(NotificationSpawnManager), typeof(FXBattleSpawnManager), typeof(FXPowerUpsSpawnManager));
                new GameObject("GachaManager", typeof(GachaManager));
                new GameObject("HeroAssetsManager", typeof(HeroAssetsManager));
                new GameObject("HeroSkillsAssetsManager", typeof(HeroSkillsAssetsManager));
                new GameObject("ItemsAssetsManager", typeof(ItemsAssetsManager));
                new GameObject("LeaderboardAchievementsManager", typeof(LeaderboardAchievementsManager));
                new GameObject("InAppsManager", typeof(InAppsManager));
            };
            SceneManager.Table["SCR_Builder"] = () =>
            {
                ScreenScene(typeof(BuilderScreenController), typeof(BuilderScreenView), false);
                foreach (var zone in new[] { "TapZone", "BuildingA", "BuildingB", "BuildingC", "Ship", "Merchant" })
                {
                    new GameObject(zone, typeof(Collider)).tag = zone;
                }
            };
            ScreenScene("SCR_Battle", typeof(BattleScreenController), typeof(BattleScreenView), false);
            ScreenScene("SCR_BattleHUD", typeof(BattleHUDScreenController), typeof(BattleHUDScreenView));
            ScreenScene("SCR_BattleResult", typeof(BattleResultScreenController), typeof(BattleResultScreenView));
            ScreenScene("SCR_BuilderHUD", typeof(BuilderHUDScreenController), typeof(BuilderHUDScreenView));
            ScreenScene("SCR_BuilderHUDMenu", typeof(BuilderHUDMenuScreenController), typeof(BuilderHUDMenuScreenView));
            ScreenScene("SCR_BuilderPanelUpgrades", typeof(BuilderPanelUpgradesScreenController), typeof(BuilderPanelUpgradesScreenView));
            ScreenScene("SCR_BuilderShipUpgrades", typeof(BuilderShipUpgradesScreenController), typeof(BuilderShipUpgradesScreenView));
            ScreenScene("SCR_BuilderPanelHeroes", typeof(BuilderPanelHeroesScreenController), typeof(BuilderPanelHeroesScreenView));
            ScreenScene("SCR_BuilderHeroInfo", typeof(BuilderHeroInfoScreenController), typeof(BuilderHeroInfoScreenView));
            ScreenScene("SCR_BuilderMerchant", typeof(BuilderMerchantScreenController), typeof(BuilderMerchantScreenView));
            ScreenScene("SCR_BuilderGacha", typeof(BuilderGachaScreenController), typeof(BuilderGachaScreenView));
            ScreenScene("SCR_BuilderPrefight", typeof(BuilderPrefightScreenController), typeof(BuilderPrefightScreenView));
            ScreenScene("SCR_BuilderReward", typeof(BuilderRewardScreenController), typeof(BuilderRewardScreenView));
            ScreenScene("SCR_BuilderShopMain", typeof(BuilderShopMainScreenController), typeof(BuilderShopMainScreenView));
            ScreenScene("SCR_BuilderPrestige", typeof(BuilderPanelPrestigeScreenController), typeof(BuilderPanelPrestigeScreenView));
            ScreenScene("SCR_BuilderSkillTree", typeof(BuilderSkillTreeScreenController), typeof(BuilderSkillTreeScreenView));
            ScreenScene("SCR_Popups", typeof(PopupsScreenController), typeof(PopupsScreenView));
            ScreenScene("SCR_Tutorial", typeof(TutorialScreenController), typeof(TutorialScreenView));
        }

        // A screen's scene: its controller, and its view (a UI view on a RectTransform, the world views not).
        private static void ScreenScene(string scene, Type controller, Type view, bool ui = true)
        {
            SceneManager.Table[scene] = () => ScreenScene(controller, view, ui);
        }

        private static void ScreenScene(Type controller, Type view, bool ui)
        {
            new GameObject(controller.Name, controller);
            new GameObject(view.Name, ui ? new[] { typeof(RectTransform), view } : new[] { view });
        }
    }
}
