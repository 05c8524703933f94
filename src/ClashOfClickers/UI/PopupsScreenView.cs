/*
 * Holds the popup components for the popups screen. Each popup is a serialized field filled in the
 * Unity inspector and exposed through a read-only property of the same type.
 * PopupsScreenController reads these properties once, on load, copies them into its static
 * properties and initializes them. This type has no logic of its own, so a field left empty only
 * fails when the controller uses it.
 */
using TaldeNor.UI;
using UnityEngine;

namespace ClashOfClickers.UI
{
    public class PopupsScreenView : ScreenView
    {
        /// <summary>
        /// Every field starts as null and depends on the scene assignment; an empty slot leads to a
        /// null reference in the controller's Init call for that popup.
        /// </summary>
        [Header("Popups")]
        [SerializeField] PopupSettings _settingsPopup = null;
        [SerializeField] PopupMoreGems _moreGemsPopup = null;
        [SerializeField] PopupMorePotions _morePotionsPopup = null;
        [SerializeField] PopupMoreApples _moreApplesPopup = null;
        [SerializeField] PopupStarterPack _starterPackPopup = null;
        [SerializeField] PopupOfflineEarnings _offlineEarningsPopup = null;
        [SerializeField] PopupDisband _disbandPopup = null;
        [SerializeField] PopupGachaInfo _gachaInfoPopup = null;
        [SerializeField] PopupGachaPreBuy _gachaPreBuyPopup = null;
        [SerializeField] PopupPrestigeConfirmation _prestigeConfirmationPopup = null;
        [SerializeField] PopupPrestigeResult _prestigeResultPopup = null;
        [SerializeField] PopupSkillTreeRefund _skillTreeRefundPopup = null;
        [SerializeField] PopupLevelUp _levelUpPopup = null;
        [SerializeField] PopupAffinityBonus _affinityBonusPopup = null;
        [SerializeField] PopupHeroBio _heroBioPopup = null;
        [SerializeField] PopupHeroUpgrade _heroUpgradePopup = null;
        [SerializeField] PopupHeroAscend _heroAscendPopup = null;
        [SerializeField] PopupHealHero _healHeroPopup = null;
        [SerializeField] PopupReviveHero _reviveHeroPopup = null;
        [SerializeField] PopupConfirmFastForward _confirmFastForwardPopup = null;
        [SerializeField] PopupResultFastForward _resultFastForwardPopup = null;
        [SerializeField] PopupEnjoying _enjoyingPopup = null;
        [SerializeField] PopupMail _mailPopup = null;
        [SerializeField] PopupRate _ratePopup = null;

        /// <summary>
        /// Each getter returns the serialized reference as it is, with no lookup or creation, so
        /// the controller sees whatever the inspector holds.
        /// </summary>
        public PopupSettings SettingsPopup => _settingsPopup;
        public PopupMoreGems MoreGemsPopup => _moreGemsPopup;
        public PopupMorePotions MorePotionsPopup => _morePotionsPopup;
        public PopupMoreApples MoreApplesPopup => _moreApplesPopup;
        public PopupStarterPack StarterPackPopup => _starterPackPopup;
        public PopupOfflineEarnings OfflineEarningsPopup => _offlineEarningsPopup;
        public PopupDisband DisbandPopup => _disbandPopup;
        public PopupGachaInfo GachaInfoPopup => _gachaInfoPopup;
        public PopupGachaPreBuy GachaPreBuyPopup => _gachaPreBuyPopup;
        public PopupPrestigeConfirmation PrestigeConfirmationPopup => _prestigeConfirmationPopup;
        public PopupPrestigeResult PrestigeResultPopup => _prestigeResultPopup;
        public PopupSkillTreeRefund SkillTreeRefundPopup => _skillTreeRefundPopup;
        public PopupLevelUp LevelUpPopup => _levelUpPopup;
        public PopupAffinityBonus AffinityBonusPopup => _affinityBonusPopup;
        public PopupHeroBio HeroBioPopup => _heroBioPopup;
        public PopupHeroUpgrade HeroUpgradePopup => _heroUpgradePopup;
        public PopupHeroAscend HeroAscendPopup => _heroAscendPopup;
        public PopupHealHero HealHeroPopup => _healHeroPopup;
        public PopupReviveHero ReviveHeroPopup => _reviveHeroPopup;
        public PopupConfirmFastForward ConfirmFastForwardPopup => _confirmFastForwardPopup;
        public PopupResultFastForward ResultFastForwardPopup => _resultFastForwardPopup;
        public PopupEnjoying EnjoyingPopup => _enjoyingPopup;
        public PopupMail MailPopup => _mailPopup;
        public PopupRate RatePopup => _ratePopup;
    }
}
