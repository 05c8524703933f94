using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UnityEngine;

using ClashOfClickers.Documents;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// Gacha screen controller.
    /// </summary>
    public class BuilderGachaScreenController : ScreenController
    {
        #region Events
        /// <summary>
        /// When the BuilderGachaScreen is about to be deactivated
        /// </summary>
        public event GachaScreenDeactivateEventHandler OnGachaScreenDeactivate = null;

        /// <summary>
        /// Handlers receive null for the event args, not EventArgs.Empty.
        /// </summary>
        public delegate void GachaScreenDeactivateEventHandler(object sender, EventArgs e);
        #endregion

        #region Events
        public delegate void GachaAnimationStartedEventHandler(object sender, EventArgs e);
        public event GachaAnimationStartedEventHandler OnGachaAnimationStarted;

        public delegate void GachaAnimationFinishedEventHandler(object sender, EventArgs e);
        public event GachaAnimationFinishedEventHandler OnGachaAnimationFinished;
        #endregion

        /// <summary>
        /// Index of the gacha chosen by the last prebuy or buy call.
        /// </summary>
        private BuilderGachaScreenView _builderGachaScreenView;
        private int _currentSelectedGachaIndex;
        /// <summary>
        /// Rewards from the last purchase still waiting to be shown; reaching 0 makes Continue
        /// close the screen.
        /// </summary>
        private int _remainingRewardsToShow;
        /// <summary>
        /// Position of the next reward to reveal, counting up from 0 while the remaining count
        /// counts down.
        /// </summary>
        private int _rewardToShowIndex;

        #region ScreenController implementation

        /// <summary>
        /// Gets the name of the scene.
        /// </summary>
        /// <value>The name of the scene.</value>
        public override string SceneName
        {
            get { return "SCR_BuilderGacha"; }
        }

        /// <summary>
        /// Gets the persistence.
        /// </summary>
        /// <value>The persistence.</value>
        public override ScreenManager.PersistenceHint Persistence
        {
            get { return ScreenManager.PersistenceHint.KeepAlways; }
        }

        /// <summary>
        /// Call when the Scene have been loaded and the instance of the controller are available.
        /// </summary>
        public override void OnScreenLoaded()
        {
            //Configure the view
            base.OnScreenLoaded();
            _builderGachaScreenView = _screenView as BuilderGachaScreenView;
            _builderGachaScreenView.Init();
        }

        /// <summary>
        /// Call when the screen is about to close.
        /// </summary>
        public override void OnScreenClose()
        {
        }

        /// <summary>
        /// Call when the screen is destroyed.
        /// </summary>
        public override void OnScreenDestroy()
        {
        }

        /// <summary>
        /// Call when the screen have been activated.
        /// </summary>
        public override void OnScreenActivate()
        {            
            Singleton<PluginsTemplate.Managers.AnalyticsManager>.Instance.SendScreen("MenuGacha", true);
            Reports.BreadCrumbsReport.Log("MenuGacha");
            
            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIPanelEnter, 1);
            // Hidden on activation so PlayLightning always restarts the lightning from a hidden
            // state.
            _builderGachaScreenView.LightningAnimation.gameObject.SetActive(false);
        }

        /// <summary>
        /// Call when the screen have been deactivated.
        /// </summary>
        public override void OnScreenDeactivate()
        {
            if (OnGachaScreenDeactivate != null)
            {
                OnGachaScreenDeactivate(this, null);
            }
        }

        /// <summary>
        /// Call when the screen controls have to be activated or deactivated.
        /// </summary>
        /// <param name="isEnable">
        /// If set to <c>true</c> the controls are enable. If set to <c>false</c> the controls should be disable. 
        /// </param>
        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);
            
            if (isEnable)
            {
                // Removing before adding keeps exactly one subscription per handler even when
                // controls are enabled several times in a row.
                _builderGachaScreenView.TapToSummonControlInput.OnInputClickEvent -= OnTapToSummonButtonClick;
                _builderGachaScreenView.TapToSummonControlInput.OnInputClickEvent += OnTapToSummonButtonClick;

                _builderGachaScreenView.TapToSkipControlInput.OnInputClickEvent -= OnTapToSkipButtonClick;
                _builderGachaScreenView.TapToSkipControlInput.OnInputClickEvent += OnTapToSkipButtonClick;

                _builderGachaScreenView.ContinueControlInput.OnInputClickEvent -= OnContinueButtonClick;
                _builderGachaScreenView.ContinueControlInput.OnInputClickEvent += OnContinueButtonClick;

                _builderGachaScreenView.SummonAgainButton.ControlInput.OnInputClickEvent -= OnSummonAgainButtonClick;
                _builderGachaScreenView.SummonAgainButton.ControlInput.OnInputClickEvent += OnSummonAgainButtonClick;

                _builderGachaScreenView.SummonMoreButton.ControlInput.OnInputClickEvent -= OnSummonMoreButtonClick;
                _builderGachaScreenView.SummonMoreButton.ControlInput.OnInputClickEvent += OnSummonMoreButtonClick;
            }
            else
            {
                // Disabling only removes handlers; removing one that was never added does nothing.
                _builderGachaScreenView.TapToSummonControlInput.OnInputClickEvent -= OnTapToSummonButtonClick;
                _builderGachaScreenView.TapToSkipControlInput.OnInputClickEvent -= OnTapToSkipButtonClick;
                _builderGachaScreenView.ContinueControlInput.OnInputClickEvent -= OnContinueButtonClick;
                _builderGachaScreenView.SummonAgainButton.ControlInput.OnInputClickEvent -= OnSummonAgainButtonClick;
                _builderGachaScreenView.SummonMoreButton.ControlInput.OnInputClickEvent -= OnSummonMoreButtonClick;
            }
        }

        /// <summary>
        /// Call when screen transitions end in TransitionIn or TransitionOut state.
        /// </summary>
        /// <param name="isTransitionIn">If set to <c>true</c> the controls are enable.</param>
        public override void OnTransitionEnd(bool isTransitionIn)
        {
            // Hides the animation panel at the end of both transitions in and out, so a new
            // purchase has to show it again.
            _builderGachaScreenView.ActivateGachaAnimationPanel(false);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Shows the prebuy popup.
        /// </summary>
        /// <param name="gachaIndex">Index of the gacha.</param>
        /// <param name="isMultiple">If set to <c>true</c> is the gacha multiple.</param>
        public void ShowPrebuyPopup(int gachaIndex, bool isMultiple)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);
            // Only remembers the index; the buy happens later, once the prebuy popup is confirmed.
            _currentSelectedGachaIndex = gachaIndex;

            PopupsScreenController.GachaPreBuyPopup.Show(true, true, isMultiple);
        }

        /// <summary>
        /// Buys the gacha and shows the gacha animation.
        /// </summary>
        /// <param name="gachaIndex">Index of the gacha.</param>
        /// <param name="isMultiple">If set to <c>true</c> is the summon multiple.</param>
        public void BuyGachaAndShowAnimation(int gachaIndex, bool isMultiple = false)
        {
            // Purchase order: start the intro clip, lock the summon tap for its length, buy, then
            // refresh the shop and hero panels so they show the new state.
            _currentSelectedGachaIndex = gachaIndex;

            _builderGachaScreenView.GachaBackgroundAnimation.clip = _builderGachaScreenView.GachaInitAnimationClip;
            _builderGachaScreenView.GachaBackgroundAnimation.Play();

            // The summon tap stays disabled for the whole intro clip so a spin cannot start before
            // the clip ends.
            StartCoroutine(ActiveButtonAfter(_builderGachaScreenView.GachaBackgroundAnimation.clip.length,
                _builderGachaScreenView.TapToSummonControlInput));

            // The count of this list sets how many spins the player steps through, e.g. 10 rewards
            // mean the first tap plus 9 Continue presses.
            List<DocGachaReward> _gachaResult =
                Singleton<GachaManager>.Instance.TryToBuyGacha(_currentSelectedGachaIndex, isMultiple);

            _remainingRewardsToShow = _gachaResult.Count;
            _rewardToShowIndex = 0;
            
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.GachaInit, false);
            
            BuilderShopMainScreenController.ScreenController.Refresh();
            BuilderPanelHeroesScreenController.ScreenController.RefreshCardsParent();

            _builderGachaScreenView.ShowGachaAnimationPanel(true, isMultiple);

            // Stops the current hero's idle animation so it does not play underneath the summon
            // animation.
            Singleton<HeroAssetsManager>.Instance.DisableCurrentHeroIdleAnimation();
        }

        /// <summary>
        /// Plays the hero audio.
        /// </summary>
        public void PlayHeroAudio()
        {
            _builderGachaScreenView.PlayHeroAudio();
        }

        /// <summary>
        /// Notifies to the listeners that the gacha animation has started.
        /// </summary>
        public void NotifyGachaAnimationStarted()
        {
            if (OnGachaAnimationStarted != null)
            {
                OnGachaAnimationStarted(this, null);
            }
        }

        /// <summary>
        /// Notifies to the listeners that the gacha animation has finished.
        /// </summary>
        public void NotifyGachaAnimationFinished()
        {
            if (OnGachaAnimationFinished != null)
            {
                OnGachaAnimationFinished(this, null);
            }
        }

        /// <summary>
        /// Plays the character appearance lightning animation.
        /// </summary>
        public void PlayLightning()
        {
            // Turning the object off and then on again restarts its animation even when it is
            // already active.
            _builderGachaScreenView.LightningAnimation.gameObject.SetActive(false);
            _builderGachaScreenView.LightningAnimation.gameObject.SetActive(true);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Counts down before the view call, so the view gets the number still left after this
        /// reveal, e.g. 3 rewards give (0,2), (1,1), (2,0).
        /// </summary>
        private void StartGachaSpinAnimation()
        {
            _builderGachaScreenView.GachaBackgroundAnimation.clip = _builderGachaScreenView.GachaOpenAnimationClip;
            _builderGachaScreenView.GachaBackgroundAnimation.Play();

            _remainingRewardsToShow--;
            _builderGachaScreenView.StartGachaSpinAndShowReward(_rewardToShowIndex, _remainingRewardsToShow);
            _rewardToShowIndex++;
        }

        #endregion

        #region events

        private void OnTapToSummonButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            
            StartGachaSpinAnimation();
        }

        private void OnTapToSkipButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Jumps the open clip to its last frame instead of stopping it, so it ends in its
            // final pose.
            _builderGachaScreenView.GachaBackgroundAnimation[_builderGachaScreenView.GachaOpenAnimationClip.name]
                .normalizedTime = 1f;
            PlayLightning();
        }

        private void OnContinueButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Each press reveals the next reward until none are left, then closes the screen with
            // a 0.2 second alpha fade.
            if (_remainingRewardsToShow > 0)
            {
                StartGachaSpinAnimation();
            }
            else
            {

                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);

                ScreenManager.Instance.CloseScreen(63,
                    new ScreenTransitionAlpha(), 0.2f);
            }
        }

        /// <summary>
        /// Check if it is possible to buy the gacha again
        /// </summary>
        /// <param name="controlInput"></param>
        /// <param name="eventData"></param>
        private void OnSummonAgainButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // When the player cannot pay, only the HARD1 currency sends them to the more gems
            // popup; other currencies do nothing.
            if (!CanBuyGacha(false))
            {
                if (Singleton<GachaManager>.Instance.GetGachaCurrency(Singleton<GachaManager>.Instance.LastBoughtGachaIndex) == GachaManager.GachaCurrency.HARD1)
                {
                    ScreenManager.Instance.CloseScreen(63,
                                            new ScreenTransitionAlpha(), 0.2f);
                    PopupsScreenController.MoreGemsPopup.Show();
                }
            }
            else if (IsGachaAvailable(false))
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);
                // Shows this same screen again through the screen manager, using the gacha index
                // of the last purchase.
                BuilderGachaScreenController screen =
                    ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderGachaScreenController>(false);

                ScreenManager.ShowParameters _showParams =
                    new ScreenManager.ShowParameters(63, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null);

                ScreenManager.Instance.ShowScreen(screen, _showParams);

                // HARD1 purchases go through the prebuy popup to confirm; every other currency is
                // bought right away.
                if (Singleton<GachaManager>.Instance.GetGachaCurrency(Singleton<GachaManager>.Instance.LastBoughtGachaIndex) == GachaManager.GachaCurrency.HARD1){
                    screen.ShowPrebuyPopup(Singleton<GachaManager>.Instance.LastBoughtGachaIndex, false);
                }else{
                    screen.BuyGachaAndShowAnimation(Singleton<GachaManager>.Instance.LastBoughtGachaIndex, false);
                }
            }
            else
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDisabled, false);
            }
        }

        /// <summary>
        /// Check if it is possible to buy the gacha multiple again
        /// </summary>
        /// <param name="controlInput"></param>
        /// <param name="eventData"></param>
        private void OnSummonMoreButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (!CanBuyGacha(true))
            {
                if (Singleton<GachaManager>.Instance.GetGachaCurrency(Singleton<GachaManager>.Instance.LastBoughtGachaIndex) == GachaManager.GachaCurrency.HARD1)
                {
                    ScreenManager.Instance.CloseScreen(63,
                                            new ScreenTransitionAlpha(), 0.2f);
                    PopupsScreenController.MoreGemsPopup.Show();
                }
            }
            else if (IsGachaAvailable(true))
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false);
                BuilderGachaScreenController screen =
                    ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderGachaScreenController>(false);
                ScreenManager.ShowParameters _showParams =
                    new ScreenManager.ShowParameters(63, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null);

                ScreenManager.Instance.ShowScreen(screen, _showParams);

                if (Singleton<GachaManager>.Instance.GetGachaCurrency(Singleton<GachaManager>.Instance.LastBoughtGachaIndex) == GachaManager.GachaCurrency.HARD1){
                    screen.ShowPrebuyPopup(Singleton<GachaManager>.Instance.LastBoughtGachaIndex, true);
                }else{
                    screen.BuyGachaAndShowAnimation(Singleton<GachaManager>.Instance.LastBoughtGachaIndex, true);
                }
            }
            else
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDisabled,false);
            }
        }

        /// <summary>
        /// Check if the gacha is available
        /// </summary>
        /// <returns><c>true</c>, if the gacha is available, <c>false</c> otherwise.</returns>
        /// <param name="isMultiple">If set to <c>true</c> is the gacha multiple.</param>
        private bool IsGachaAvailable(bool isMultiple)
        {
            if (isMultiple)
            {
                int _multipleAmount = EconomyManager.Instance.GetGacha(Singleton<GachaManager>.Instance.LastBoughtGachaIndex).Multiple;
                return Singleton<GachaManager>.Instance.IsGachaAvailable(Singleton<GachaManager>.Instance.LastBoughtGachaIndex);
            }
            else
            {
                return Singleton<GachaManager>.Instance.IsGachaAvailable(Singleton<GachaManager>.Instance.LastBoughtGachaIndex);
            }
        }

        /// <summary>
        /// Checks if the player can buy the gacha
        /// </summary>
        /// <returns><c>true</c>, if the player can buy the gacha, <c>false</c> otherwise.</returns>
        /// <param name="isMultiple">If set to <c>true</c> is the gacha multiple.</param>
        private bool CanBuyGacha(bool isMultiple)
        {
            if (isMultiple)
            {
                int _multipleAmount = EconomyManager.Instance.GetGacha(Singleton<GachaManager>.Instance.LastBoughtGachaIndex).Multiple;
                return Singleton<GachaManager>.Instance.CanBuyGacha(Singleton<GachaManager>.Instance.LastBoughtGachaIndex, true);
            }
            else
            {
                return Singleton<GachaManager>.Instance.CanBuyGacha(Singleton<GachaManager>.Instance.LastBoughtGachaIndex, false);
            }
        }

        /// <summary>
        /// True only when the last bought gacha is both available and affordable.
        /// </summary>
        private bool CanSummonAgain(bool isMultiple)
        {

            return IsGachaAvailable(isMultiple) && CanBuyGacha(isMultiple);
        }

        /// <summary>
        /// Disables the button at once and re-enables it after the delay; the repeat summon buttons
        /// are re-enabled only if the summon is still possible.
        /// </summary>
        private IEnumerator ActiveButtonAfter(float seconds, ControlInput button)
        {
            button.Enabled = false;
            yield return new WaitForSeconds(seconds);
            if (button == _builderGachaScreenView.SummonAgainButton.ControlInput)
            {
                button.Enabled = CanSummonAgain(false);
            }
            else if (button == _builderGachaScreenView.SummonMoreButton.ControlInput)
            {
                button.Enabled = CanSummonAgain(true);
            }
            else
            {
                button.Enabled = true;
            }
        }
        #endregion

        #region Getters

        /// <summary>
        /// Gets the gacha screen.
        /// </summary>
        /// <value>The gacha screen.</value>
        public static BuilderGachaScreenController ScreenController
        {
            get
            {
                return Singleton<ScreenManager>.Instance.GetScreen<BuilderGachaScreenController>();
            }
        }
        #endregion

    }
}
