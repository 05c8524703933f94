/*
 * Gives a UI graphic a press-and-release bounce. The ControlInput's down event tweens the scale
 * from 1 down to the pressing scale. The up event tweens from an enlarged release scale back to 1.
 * Both tweens go through the shared TweenManager, and each handler first stops any scale tween
 * already running on the graphic, so the new one replaces it. Handlers are attached in OnEnable
 * and detached in OnDisable, which also stops any unfinished tween.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
    [RequireComponent(typeof(ControlInput))]
    [RequireComponent(typeof(Graphic))]
    public class AnimateScaleOnInteraction : MonoBehaviour
    {
        #region GameObjectsReferences
        /// <summary>
        /// This field is optional. When it is left empty in the Inspector, Awake takes the Graphic
        /// on the same GameObject, whose presence RequireComponent guarantees.
        /// </summary>
        [SerializeField] private Graphic _graphic;
        #endregion

        #region UnityComponentsReferences
        private ControlInput _controlInput;
        #endregion

        #region Editor
        [SerializeField] private TweenManager.Easing _pressingEasing = TweenManager.Easing.EaseOutCubic;
        /// <summary>
        /// The scale held while pressed. With the defaults, the graphic shrinks by 10% over 0.3
        /// seconds.
        /// </summary>
        [SerializeField] private float _pressingScale = 0.9f;
        [SerializeField] private float _pressingDuration = 0.3f;
        [SerializeField] private TweenManager.Easing _releaseEasing = TweenManager.Easing.EaseOutElastic;
        /// <summary>
        /// Release starts above normal size and eases back to 1. With 1.2 and an elastic ease, this
        /// gives a visible overshoot.
        /// </summary>
        [SerializeField] private float _releaseInitialScale = 1.2f;
        [SerializeField] private float _releaseDuration = 0.6f;
        #endregion

        #region UnityCalls

        private void Awake()
        {
            if (_graphic == null)
            {
                _graphic = gameObject.GetComponent<Graphic>();
            }
            _controlInput = gameObject.GetComponent<ControlInput>();
        }

        private void OnEnable()
        {
            _controlInput.OnInputDownEvent += OnInputDownEventHandler;
            _controlInput.OnInputUpEvent += OnInputUpEventHandler;
        }

        private void OnDisable()
        {
            // The TweenManager instance is null-checked here before use. The handlers below use it
            // without a check.
            if (_graphic != null && Singleton<TweenManager>.Instance != null)
            {
                Singleton<TweenManager>.Instance.TryStopScaleCurve(_graphic);
            }

            _controlInput.OnInputDownEvent -= OnInputDownEventHandler;
            _controlInput.OnInputUpEvent -= OnInputUpEventHandler;
        }
        #endregion

        #region Methods

        private void OnInputDownEventHandler(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<TweenManager>.Instance.TryStopScaleCurve(_graphic);
            Singleton<TweenManager>.Instance.NewScaleCurve(
                _graphic,
                Vector3.one,
                new Vector3(_pressingScale, _pressingScale, _pressingScale),
                _pressingDuration,
                _pressingEasing
            );
        }
        private void OnInputUpEventHandler(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<TweenManager>.Instance.TryStopScaleCurve(_graphic);
            Singleton<TweenManager>.Instance.NewScaleCurve(
                _graphic,
                new Vector3(_releaseInitialScale, _releaseInitialScale, _releaseInitialScale),
                Vector3.one,
                _releaseDuration,
                _releaseEasing
            );
        }
        #endregion Methods
    }
}
