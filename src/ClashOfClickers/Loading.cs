/*
 * Drives the startup loading bar. The first half fills from elapsed unscaled time plus the pool
 * manager's progress. Once pooling reports finished, the second half fills one step for each
 * screen the screen manager reports as loaded. After the last expected screen it waits four
 * seconds, hides itself, unloads the splash texture and unused assets, raises the static
 * OnAllLoaded event and destroys its object.
 */
using TaldeNor;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ClashOfClickers
{
    public class Loading : MonoBehaviour
    {
        public delegate void AllLoadedEventHandler(Loading sender, EventArgs e);
        /// <summary>
        /// Static, so handlers stay attached independently of any one instance; NotifyAllLoaded
        /// raises it with EventArgs.Empty.
        /// </summary>
        public static event AllLoadedEventHandler OnAllLoaded;

        [SerializeField]
        Slider _slider;
        [SerializeField]
        Image _splash;

        int _numberLoadedScreens;
        int _numberLoadingScreens;
        int _numTotalScenes = 17;
		float _startTime;

        private void Awake()
        {
			_startTime = Time.unscaledTime;
		}

        void Start()
        {
            Singleton<PoolManager>.Instance.OnPoolLoadingStepFinished += OnPoolLoadingStepFinishedHandler;
        }

        void UpdateLoadingBar()
        {
			// The time term grows 0.25 per 20 seconds, capped at 0.5, and a quarter of pool
			// progress is added. For example, 10 s with progress 0.4 gives 0.125 + 0.1 = 0.225.
			_slider.value = Mathf.Clamp(0.25f * (Time.unscaledTime - _startTime) / 20, 0, 0.5f) + Singleton<PoolManager>.Instance.GetLoadingProgress() / 4;
        }

        void OnPoolLoadingStepFinishedHandler(PoolManager poolManager, EventArgs e)
        {
			UpdateLoadingBar();

            if(Singleton<PoolManager>.Instance.LoadingFinished())
            {
                _slider.value = 0.5f;
                Singleton<ScreenManager>.Instance.OnScreenLoadFinish += OnScreenLoadFinish;
            }
        }

        void OnScreenLoadFinish(ScreenController screenController)
        {
            if(_numberLoadingScreens == 0)
                _numberLoadingScreens = (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.DONE ) ? _numTotalScenes : _numTotalScenes + 1;
            _slider.value += 0.5f / _numberLoadingScreens;

            _numberLoadedScreens++;
            if (_numberLoadedScreens == _numberLoadingScreens)
            {
                Singleton<ScreenManager>.Instance.OnScreenLoadFinish -= OnScreenLoadFinish;
                StartCoroutine(Delay());
            }
        }

        IEnumerator Delay()
        {
            yield return new WaitForSeconds(4.0f);
            gameObject.SetActive(false);

            Resources.UnloadAsset(_splash.sprite.texture);
            Resources.UnloadUnusedAssets();

            NotifyAllLoaded();
            Destroy(gameObject);
        }

        private void NotifyAllLoaded()
        {
            if(OnAllLoaded != null)
            {
                OnAllLoaded(this, EventArgs.Empty);
            }
        }
    }
}
