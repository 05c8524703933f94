/*
 * Shows the outcome of a fast-forward: the stage counter ticks up to the target stage, then the
 * reward title, reward amount and icon, and continue prompt pop in one after another. SetData must
 * run before Show, because Show reads the stored reward and stage. Show hides every revealed
 * element, fills the texts and starts two coroutines. IncreaseStage counts frame by frame, then
 * reveals the elements with scale tweens separated by the configured delays, and finally sets
 * _animFinished. UpdateFx spins the glow each frame. Hide requests are ignored until _animFinished
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI {
    public class PopupResultFastForward : CocPopup {


        #region Fields

        [SerializeField]
		private Text _currentStageTitleText;

		[SerializeField]
		private Text _currentStageText;

		[SerializeField]
		private Graphic _rewardTextTitleText;

		[SerializeField]
		private Graphic _rewardText;

		[SerializeField]
		private Graphic _rewardIcon;

		[SerializeField]
		private Graphic _continueText;

		[SerializeField]
		private Transform _glowFlash;

		[Header( "RESULT FAST FORWARD POPUP" )]
		[SerializeField]
		protected float _showRewardTitleScaleDuration = 0.5f;

		[SerializeField]
		protected float _showRewardTitleScaleDelayAfterCounter = 0.5f;

		[SerializeField]
		protected TweenManager.Easing _showRewardTitleScaleEasing = TweenManager.Easing.EaseOutElastic;

		[SerializeField]
		protected float _showRewardScaleDuration = 0.5f;

		[SerializeField]
		protected float _showRewardScaleDelayAfterRewardTitle = 0.5f;

		[SerializeField]
		protected TweenManager.Easing _showRewardScaleEasing = TweenManager.Easing.EaseOutElastic;

		[SerializeField]
		protected float _showContinueScaleDuration = 0.5f;

		[SerializeField]
		protected float _showContinueScaleDelayAfterReward = 1.0f;

		[SerializeField]
		protected TweenManager.Easing _showContinueScaleEasing = TweenManager.Easing.EaseOutElastic;

		[SerializeField]
		protected float _deltaRotationGlow = 0.1f;

		// interior fields
		private bool _animFinished = false;
		/// <summary>
		/// Reward passed in by SetData; it is still null if SetData was never called, and Show
		/// formats it.
		/// </summary>
		private CocInt _reward = null;
		private int _currentStage = 0;
		/// <summary>
		/// Stage that IncreaseStage counts up to; it is shown one-based once counting ends.
		/// </summary>
		private int _targetStage = 0;

        #endregion



        #region Initilization and Configuration

        public override void Init () {
            base.Init();

        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);
        }

		public override void Show (bool show, bool animate, object customData = null) {
			if(show == true) {
				_currentStageTitleText.gameObject.SetActive(false);
				// Starts one-based: a current stage of 3 is shown as "4" until the counter starts.
				_currentStageText.text = (_currentStage + 1).ToString();

				_rewardTextTitleText.gameObject.SetActive(false);
				_rewardText.GetComponent<Text>().text = _reward.ToPrettyString();
				_rewardText.gameObject.SetActive(false);

				_rewardIcon.gameObject.SetActive(false);

				_continueText.gameObject.SetActive(false);


				_animFinished = false;

				// base
				base.Show(show, animate, null);


				// Both coroutines run on this MonoBehaviour, so deactivating the popup stops them.
				StartCoroutine(IncreaseStage());
				StartCoroutine(UpdateFx());

			} else {
				// A hide request before the reveal sequence ends is dropped, not deferred, so the
				// caller must ask again later.
				if(_animFinished == true) {

					// base
					base.Show(show, animate, null);
				}
			}



		}

        public void SetData(CocInt reward, int currentStage, int targetStage)
        {
			_reward = reward;
			_currentStage = currentStage;
			_targetStage = targetStage;
        }
        #endregion


		private IEnumerator UpdateFx() {
			// Rotation is a fixed number of degrees per frame, so the spin speed follows the frame
			// rate; the loop ends once the glow is inactive in the hierarchy.
			while(_glowFlash.gameObject.activeInHierarchy == true) {
				_glowFlash.Rotate(0f, 0f, _deltaRotationGlow);

				yield return 0;
			}
		}

		private IEnumerator IncreaseStage() {
			int stage = _currentStage;

			// Advances one stage per frame: from 3 to target 5 the text shows "4" and "5" on
			// successive frames, then "6" on the line after the loop.
			while(stage < _targetStage) {
				stage++;	
				_currentStageText.text = stage.ToString();

				yield return 0;
			}
			_currentStageText.text = (_targetStage + 1).ToString();

			_currentStageTitleText.gameObject.SetActive(true);
			yield return new WaitForSeconds(_showRewardTitleScaleDelayAfterCounter);

			_rewardTextTitleText.gameObject.SetActive(true);
			// Any scale tween still running on this graphic from an earlier showing is stopped
			// first, so two curves don't fight over its scale.
			TweenManager.Instance.TryStopScaleCurve(_rewardTextTitleText);
			TweenManager.Instance.NewScaleCurve(_rewardTextTitleText, Vector3.zero, Vector3.one, _showRewardTitleScaleDuration, _showRewardTitleScaleEasing);

			yield return new WaitForSeconds(_showRewardScaleDelayAfterRewardTitle);

			_rewardText.gameObject.SetActive(true);
			TweenManager.Instance.TryStopScaleCurve(_rewardText);
			TweenManager.Instance.NewScaleCurve(_rewardText, Vector3.zero, Vector3.one, _showRewardScaleDuration, _showRewardScaleEasing);

			_rewardIcon.gameObject.SetActive(true);
			TweenManager.Instance.TryStopScaleCurve(_rewardIcon);
			TweenManager.Instance.NewScaleCurve(_rewardIcon, Vector3.zero, Vector3.one, _showRewardScaleDuration, _showRewardScaleEasing);

			yield return new WaitForSeconds(_showContinueScaleDelayAfterReward);

			_continueText.gameObject.SetActive(true);
			TweenManager.Instance.TryStopScaleCurve(_continueText);
			TweenManager.Instance.NewScaleCurve(_continueText, Vector3.zero, Vector3.one, _showContinueScaleDuration, _showContinueScaleEasing);


			// Only after the continue prompt starts appearing can Show(false) close the popup.
			_animFinished = true;
		}

    }
}
