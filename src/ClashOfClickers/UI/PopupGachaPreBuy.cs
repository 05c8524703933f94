using ClashOfClickers.Managers;

using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// Confirms a summon paid with gems before it is bought. The gacha is the one the shop
    /// stored as last selected; customData says whether it is the multiple summon. Accepting
    /// buys it on the gacha screen, cancelling closes that screen.
    /// </summary>
    public class PopupGachaPreBuy : CocPopup
    {
        [Header("GACHA PREBUY POPUP")]

        [SerializeField]
        private ControlInput _cancelControlInput = null;
        [SerializeField]
        private ControlInput _acceptControlInput = null;
        [SerializeField]
        private Text _priceText = null;

        private int _gachaIndex;
        private bool _isMultiple;

        public override void Init()
        {
            base.Init();
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Removing before adding keeps one handler per button across repeated activations.
                _cancelControlInput.OnInputClickEvent -= OnCancelButtonClick;
                _cancelControlInput.OnInputClickEvent += OnCancelButtonClick;
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
                _acceptControlInput.OnInputClickEvent += OnAcceptButtonClick;
            }
            else
            {
                _cancelControlInput.OnInputClickEvent -= OnCancelButtonClick;
                _acceptControlInput.OnInputClickEvent -= OnAcceptButtonClick;
            }
        }

        /// <summary>
        /// customData must be a boxed bool: true for the multiple summon.
        /// </summary>
        public override void Show(bool show = true, bool animate = true, object customData = null)
        {
            if (show)
            {
                _isMultiple = (bool)customData;
                _gachaIndex = BuilderShopMainScreenController.ScreenController.LastSelectedGachaIndex;
                CocInt price = _isMultiple
                    ? GachaManager.Instance.GetGachaPriceMultiple(_gachaIndex)
                    : GachaManager.Instance.GetGachaPrice(_gachaIndex);
                _priceText.text = price.ToPrettyString();
            }

            base.Show(show, animate);
        }

        private void OnCancelButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Show(false);
            // The shop opened the gacha screen before asking; without a purchase it is closed
            // the way the gacha screen closes itself.
            ScreenManager.Instance.CloseScreen(63, new ScreenTransitionAlpha(), 0.2f);
        }

        private void OnAcceptButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Show(false);
            BuilderGachaScreenController.ScreenController.BuyGachaAndShowAnimation(_gachaIndex, _isMultiple);
        }
    }
}
