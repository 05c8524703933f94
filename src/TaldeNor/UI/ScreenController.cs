using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Base of a screen's controller. Each screen lives in its own scene, named by SceneName; the
    /// ScreenManager loads it, then calls the hooks in this order: OnScreenLoaded once, and for
    /// each show OnScreenActivate, OnControlsActivate(true) and OnTransitionEnd(true); for each
    /// close OnControlsActivate(false), OnTransitionEnd(false), OnScreenDeactivate and
    /// OnScreenClose; OnScreenDestroy when the scene is unloaded.
    /// </summary>
    public abstract class ScreenController : MonoBehaviour
    {
        protected ScreenView _screenView;

        public ScreenView View { get { return _screenView; } }

        public abstract string SceneName { get; }

        public virtual ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

        public virtual float AudioVolume { get { return 1f; } }

        /// <summary>
        /// Finds the view in this screen's scene. Subclasses call this first, then cast _screenView.
        /// </summary>
        public virtual void OnScreenLoaded()
        {
            foreach (GameObject root in gameObject.scene.GetRootGameObjects())
            {
                _screenView = root.GetComponentInChildren<ScreenView>(true);
                if (_screenView != null)
                {
                    break;
                }
            }
        }

        public virtual void OnScreenActivate()
        {
        }

        public virtual void OnControlsActivate(bool isEnable)
        {
        }

        public virtual void OnTransitionEnd(bool isTransitionIn)
        {
        }

        public virtual void OnScreenDeactivate()
        {
        }

        public virtual void OnScreenClose()
        {
        }

        public virtual void OnScreenDestroy()
        {
        }
    }
}
