/*
 * Shows a text tooltip, with an optional background, when its ControlInput is pressed, then hides
 * it again on a later screen tap. The input-down and screen-tap subscriptions alternate, so only
 * one path is listening at a time. OnEnable resets everything to hidden.
 */
using ClashOfClickers.UI;
using UnityEngine; 
using TaldeNor.UI;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using UnityEngine.EventSystems;

public class Tooltip : MonoBehaviour
{
    #region Properties
    [SerializeField]
    private UnityEngine.UI.Text _tooltipText;
    [SerializeField]
    private UnityEngine.UI.Image _tooltipBackground;

    private ControlInput _controlInput;
    private bool _isActive;
    private int _numberTaps;
    #endregion

    #region Unity Methods
    void OnEnable()
    {
        _numberTaps = 0;
        _isActive = false;
        // Needs a ControlInput on the same GameObject. The background reference may be null and is
        // checked every time.
        _controlInput = GetComponent<ControlInput>();
        _tooltipText.gameObject.SetActive(false);
        if (_tooltipBackground != null)
        {
            _tooltipBackground.gameObject.SetActive(false);
        }

        _controlInput.OnInputDownEvent -= OnTooltipEnable;
        _controlInput.OnInputDownEvent += OnTooltipEnable;        
    }
    #endregion

    #region InputEvents
    void OnTooltipEnable(IControlInput controlInput, PointerEventData eventData)
    {
        if (!_isActive)
        {
            _isActive = true;
            _numberTaps = 0;
            _tooltipText.gameObject.SetActive(true);
            if (_tooltipBackground != null)
            {
                _tooltipBackground.gameObject.SetActive(true);
            }

            BuilderScreenController.ScreenController.OnTapScreen -= OnTapScreenHandler;
            BuilderScreenController.ScreenController.OnTapScreen += OnTapScreenHandler;

            // Press input is dropped while the tooltip is shown, so further presses don't restart
            // it. OnTapScreenHandler re-subscribes it on close.
            _controlInput.OnInputDownEvent -= OnTooltipEnable;
        }
    }

    void OnTapScreenHandler()
    {
        if (_isActive)
        {
            // The post-increment skips the first screen tap. Counting up from 0, the first tap
            // makes it 1 and is ignored; the second tap finds 1 > 0 and closes the tooltip.
            if (_numberTaps++ > 0)
            {
                _isActive = false;
                _numberTaps = 0;
                _tooltipText.gameObject.SetActive(false);
                if (_tooltipBackground != null)
                {
                    _tooltipBackground.gameObject.SetActive(false);
                }

                BuilderScreenController.ScreenController.OnTapScreen -= OnTapScreenHandler;

                _controlInput.OnInputDownEvent -= OnTooltipEnable;
                _controlInput.OnInputDownEvent += OnTooltipEnable;
            }
        }
    }
    #endregion
}
