using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI {
    /// <summary>
    /// Heals the hero given as customData (a HeroData) with a small or a big life potion through
    /// HeroesManager; without that potion it opens the potions purchase popup instead.
    /// </summary>
    public class PopupHealHero : CocPopup {


        #region Fields

        [Header( "HEAL HERO POPUP" )]
        [SerializeField]
        private ControlInput _closeControlInput = null;
        [SerializeField]
        private ControlInput _useSmallPotionButton = null;
        [SerializeField]
        private ControlInput _useBigPotionButton = null;
        [SerializeField]
        private HeroCardControl _heroCard = null;
        [SerializeField]
        private Text _smallPotionAmount = null;
        [SerializeField]
        private Text _bigPotionAmount = null;

        private HeroData _heroData = null;

        #endregion


        #region Properties

        public ControlInput UseBigPotionButton {
            get { return _useBigPotionButton; }
        }

        #endregion


        #region Initilization and Configuration

        public override void Init () {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            // Removing before adding keeps each handler registered at most once.
            if( isEnable == true ) {
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _closeControlInput.OnInputClickEvent += OnCloseButtonClick;
                _useSmallPotionButton.OnInputClickEvent -= OnUseSmallPotionButtonClick;
                _useSmallPotionButton.OnInputClickEvent += OnUseSmallPotionButtonClick;
                _useBigPotionButton.OnInputClickEvent -= OnUseBigPotionButtonClick;
                _useBigPotionButton.OnInputClickEvent += OnUseBigPotionButtonClick;
            } else {
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _useSmallPotionButton.OnInputClickEvent -= OnUseSmallPotionButtonClick;
                _useBigPotionButton.OnInputClickEvent -= OnUseBigPotionButtonClick;
            }
        }

        /// <summary>
        /// customData must be a HeroData. The potion counts are read when the popup opens.
        /// </summary>
        public override void Show (bool show = true, bool animate = true, object customData = null) {
            base.Show(show, animate);

            if (show == true) {
                _heroData = (HeroData)customData;
                _heroCard.Configure(_heroData.Id);
                _smallPotionAmount.text = UserManager.Instance.LifePotionS.ToString();
                _bigPotionAmount.text = UserManager.Instance.LifePotionM.ToString();

                AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }
        }
        #endregion


        #region Events

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData) {
            AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
        }

        private void OnUseSmallPotionButtonClick(IControlInput controlInput, PointerEventData eventData) {
            UsePotion(UserManager.LifePotionType.SMALL);
        }

        private void OnUseBigPotionButtonClick(IControlInput controlInput, PointerEventData eventData) {
            UsePotion(UserManager.LifePotionType.MEDIUM);
        }

        /// <summary>
        /// The screens showing the hero are refreshed after a potion is used. With no potion of
        /// that kind, this popup closes without animation so that the purchase popup takes its
        /// place.
        /// </summary>
        private void UsePotion(UserManager.LifePotionType potionType) {
            if (HeroesManager.Instance.UseLifePotion(_heroData.Id, potionType)) {
                AudioManager.Instance.PlayAudio(Sounds.AudioMead);

                if (ScreenManager.Instance.IsScreenVisible<BuilderPanelHeroesScreenController>() == true) {
                    BuilderHeroInfoScreenController.ScreenController.RefreshPanel();
                }

                if (ScreenManager.Instance.IsScreenVisible<BuilderPrefightScreenController>() == true) {
                    BuilderPrefightScreenController.ScreenController.RefreshHeroButtons();
                }

                Show(false);
            } else {
                Show(false, false);

                PopupsScreenController.MorePotionsPopup.Show(true);
            }
        }

        #endregion
    }
}
