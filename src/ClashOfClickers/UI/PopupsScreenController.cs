/*
 * Hosts every game popup inside one persistent screen. When the screen loads, the controller
 * copies each popup reference from PopupsScreenView into a static property, so other code can
 * reach a popup without looking up the controller; the skill tree's refund popup is one example.
 * It then calls Init on every popup. OnControlsActivate passes the screen's enable or disable
 * state on to every popup. The static properties are null until OnScreenLoaded runs, and they are
 * assigned again if it runs again.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;

namespace ClashOfClickers.UI
{
    public class PopupsScreenController : ScreenController
    {
        public override string SceneName { get { return "SCR_Popups"; } }
        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

        /// <summary>
        /// Looked up through the ScreenManager on every read rather than stored.
        /// </summary>
        static public PopupsScreenController ScreenController => Singleton<ScreenManager>.Instance.GetScreen<PopupsScreenController>();
        /// <summary>
        /// Dereferences the view field, so it only works after OnScreenLoaded has run.
        /// </summary>
        public Transform PopupsScreenViewTransform => _popupsScreenView.transform;

        /// <summary>
        /// The setters are private, so only OnScreenLoaded assigns these properties.
        /// </summary>
        static public PopupSettings SettingsPopup { get; private set; }
        static public PopupMoreGems MoreGemsPopup { get; private set; }
        static public PopupMorePotions MorePotionsPopup { get; private set; }
        static public PopupMoreApples MoreApplesPopup { get; private set; }
        static public PopupStarterPack StarterPackPopup { get; private set; }
        static public PopupOfflineEarnings OfflineEarningsPopup { get; private set; }
        static public PopupDisband DisbandPopup { get; private set; }
        static public PopupGachaInfo GachaInfoPopup { get; private set; }
        static public PopupGachaPreBuy GachaPreBuyPopup { get; private set; }
        static public PopupPrestigeConfirmation PrestigeConfirmationPopup { get; private set; }
        static public PopupPrestigeResult PrestigeResultPopup { get; private set; }
        static public PopupSkillTreeRefund SkillTreeRefundPopup { get; private set; }
        static public PopupLevelUp LevelUpPopup { get; private set; }
        static public PopupAffinityBonus AffinityBonusPopup { get; private set; }
        static public PopupHeroBio HeroBioPopup { get; private set; }
        static public PopupHeroUpgrade HeroUpgradePopup { get; private set; }
        static public PopupHeroAscend HeroAscendPopup { get; private set; }
        static public PopupHealHero HealHeroPopup { get; private set; }
        static public PopupReviveHero ReviveHeroPopup { get; private set; }
        static public PopupConfirmFastForward ConfirmFastForwardPopup { get; private set; }
        static public PopupResultFastForward ResultFastForwardPopup { get; private set; }
        static public PopupEnjoying EnjoyingPopup { get; private set; }
        static public PopupMail MailPopup { get; private set; }
        static public PopupRate RatePopup { get; private set; }


        private PopupsScreenView _popupsScreenView;


        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();

            // Any other view type makes this cast null, and the first property copy below then
            // throws.
            _popupsScreenView = _screenView as PopupsScreenView;

            // All references are copied before any Init call, so every static property is already
            // set while the Init calls run.
            SettingsPopup = _popupsScreenView.SettingsPopup;
            MoreGemsPopup = _popupsScreenView.MoreGemsPopup;
            MorePotionsPopup = _popupsScreenView.MorePotionsPopup;
            MoreApplesPopup = _popupsScreenView.MoreApplesPopup;
            StarterPackPopup = _popupsScreenView.StarterPackPopup;
            OfflineEarningsPopup = _popupsScreenView.OfflineEarningsPopup;
            DisbandPopup = _popupsScreenView.DisbandPopup;
            GachaInfoPopup = _popupsScreenView.GachaInfoPopup;
            GachaPreBuyPopup = _popupsScreenView.GachaPreBuyPopup;
            PrestigeConfirmationPopup = _popupsScreenView.PrestigeConfirmationPopup;
            PrestigeResultPopup = _popupsScreenView.PrestigeResultPopup;
            SkillTreeRefundPopup = _popupsScreenView.SkillTreeRefundPopup;
            LevelUpPopup = _popupsScreenView.LevelUpPopup;
            AffinityBonusPopup = _popupsScreenView.AffinityBonusPopup;
            HeroBioPopup = _popupsScreenView.HeroBioPopup;
            HeroUpgradePopup = _popupsScreenView.HeroUpgradePopup;
            HeroAscendPopup = _popupsScreenView.HeroAscendPopup;
            HealHeroPopup = _popupsScreenView.HealHeroPopup;
            ReviveHeroPopup = _popupsScreenView.ReviveHeroPopup;
            ConfirmFastForwardPopup = _popupsScreenView.ConfirmFastForwardPopup;
            ResultFastForwardPopup = _popupsScreenView.ResultFastForwardPopup;
            EnjoyingPopup = _popupsScreenView.EnjoyingPopup;
            MailPopup = _popupsScreenView.MailPopup;
            RatePopup = _popupsScreenView.RatePopup;

            // Init runs in the order listed; a popup that was not assigned in the view throws
            // here, and the popups after it are left uninitialized.
            SettingsPopup.Init();
            MoreGemsPopup.Init();
            MorePotionsPopup.Init();
            MoreApplesPopup.Init();
            StarterPackPopup.Init();
            OfflineEarningsPopup.Init();
            DisbandPopup.Init();
            GachaInfoPopup.Init();
            GachaPreBuyPopup.Init();
            PrestigeConfirmationPopup.Init();
            PrestigeResultPopup.Init();
            SkillTreeRefundPopup.Init();
            LevelUpPopup.Init();
            AffinityBonusPopup.Init();
            HeroBioPopup.Init();
            HeroUpgradePopup.Init();
            HeroAscendPopup.Init();
            HealHeroPopup.Init();
            ReviveHeroPopup.Init();
            ConfirmFastForwardPopup.Init();
            ResultFastForwardPopup.Init();
            EnjoyingPopup.Init();
            MailPopup.Init();
            RatePopup.Init();
        }

        public override void OnScreenClose()
        {
        }

        /// <summary>
        /// Nothing clears the static properties here, so they keep their references after the
        /// screen is destroyed.
        /// </summary>
        public override void OnScreenDestroy()
        {
        }

        public override void OnScreenActivate()
        {
        }

        public override void OnScreenDeactivate()
        {
        }

        public override void OnControlsActivate(bool isEnable)
        {
            // The base class handles the screen's own controls first, and then each popup gets the
            // same state.
            base.OnControlsActivate(isEnable);

            // Every popup receives the flag whether or not it is showing, so the inputs of hidden
            // popups follow the screen's state as well.
            SettingsPopup.OnControlsActivate(isEnable);
            MoreGemsPopup.OnControlsActivate(isEnable);
            MorePotionsPopup.OnControlsActivate(isEnable);
            MoreApplesPopup.OnControlsActivate(isEnable);
            StarterPackPopup.OnControlsActivate(isEnable);
            OfflineEarningsPopup.OnControlsActivate(isEnable);
            DisbandPopup.OnControlsActivate(isEnable);
            GachaInfoPopup.OnControlsActivate(isEnable);
            GachaPreBuyPopup.OnControlsActivate(isEnable);
            PrestigeConfirmationPopup.OnControlsActivate(isEnable);
            PrestigeResultPopup.OnControlsActivate(isEnable);
            SkillTreeRefundPopup.OnControlsActivate(isEnable);
            LevelUpPopup.OnControlsActivate(isEnable);
            AffinityBonusPopup.OnControlsActivate(isEnable);
            HeroBioPopup.OnControlsActivate(isEnable);
            HeroUpgradePopup.OnControlsActivate(isEnable);
            HeroAscendPopup.OnControlsActivate(isEnable);
            HealHeroPopup.OnControlsActivate(isEnable);
            ReviveHeroPopup.OnControlsActivate(isEnable);
            ConfirmFastForwardPopup.OnControlsActivate(isEnable);
            ResultFastForwardPopup.OnControlsActivate(isEnable);
            EnjoyingPopup.OnControlsActivate(isEnable);
            MailPopup.OnControlsActivate(isEnable);
            RatePopup.OnControlsActivate(isEnable);
        }
    }
}
