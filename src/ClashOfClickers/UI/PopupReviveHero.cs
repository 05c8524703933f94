/*
 * Lets the player spend one of their IdunApples on a hero passed in through Show. Show casts
 * customData to HeroData, shows that hero's card and the player's current apple count.
 * OnControlsActivate wires the close and use buttons. On use, if the player has apples,
 * HeroesManager uses one on the stored hero, any visible hero panel or prefight screen is
 * refreshed, and the popup closes. With no apples, the popup closes at once and the more-apples
 * popup opens.
 */
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI {
    public class PopupReviveHero : CocPopup {


        #region Fields

        [Header( "REVIVE HERO POPUP" )]
        [SerializeField]
        private ControlInput _closeControlInput = null;
        [SerializeField]
        private ControlInput _useButton = null;
        [SerializeField]
        private HeroCardControl _heroCard = null;
        [SerializeField]
        private Text _amount = null;

        /// <summary>
        /// Hero chosen by the last Show call; the use handler sends its Id to HeroesManager.
        /// </summary>
        private HeroData _heroData = null;

        #endregion


        #region Properties

        public ControlInput UseAppleButton {
            get { return _useButton; }
        }

        #endregion




        #region Initilization and Configuration

        public override void Init () {
            base.Init();

        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if( isEnable == true ) {
                // Removing before adding keeps repeated activation from registering the same
                // handler twice, which would run each click twice.
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _closeControlInput.OnInputClickEvent += OnCloseButtonClick;

                _useButton.OnInputClickEvent -= OnUseButtonClick;
                _useButton.OnInputClickEvent += OnUseButtonClick;

            } else {
                _closeControlInput.OnInputClickEvent -= OnCloseButtonClick;

                _useButton.OnInputClickEvent -= OnUseButtonClick;

            }
                
        }

        public override void Show (bool show = true, bool animate = true, object customData = null) {
			base.Show(show, animate);

            if (show == true) {
                // customData must be a HeroData: any other type makes the cast throw, and null
                // leaves _heroData null so the next line fails.
                _heroData = (HeroData)customData;

                _heroCard.Configure(_heroData.Id);

                // The count is read only when the popup opens and is not updated while it stays
                // open.
                _amount.text = UserManager.Instance.IdunApples.ToString();

                AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }
        }
        #endregion




        #region Events

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData) {
			AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelClose);

            Show(false);
		}

        private void OnUseButtonClick(IControlInput controlInput, PointerEventData eventData) {
            // The count is checked here rather than trusting the figure shown when the popup
            // opened.
            if (UserManager.Instance.IdunApples > 0) {
                HeroesManager.Instance.UseIdunApple(_heroData.Id);
                AudioManager.Instance.PlayAudio(Sounds.AudioApple);

                // Only screens currently visible are refreshed, so they show the hero's changed
                // state without being reopened.
                if (ScreenManager.Instance.IsScreenVisible<BuilderPanelHeroesScreenController>() == true) {
                    BuilderHeroInfoScreenController.ScreenController.RefreshPanel();
                }

                if (ScreenManager.Instance.IsScreenVisible<BuilderPrefightScreenController>() == true)
                {
                    BuilderPrefightScreenController.ScreenController.RefreshHeroButtons();
                }

                Show(false);
            } else {
                // Closing without animation before opening the other popup, so the two popups do
                // not overlap during the hide.
                Show(false, false);

                PopupsScreenController.MoreApplesPopup.Show(true);
            }
        }

        #endregion


    }
}
