/*
 * Shows one merchant offering row and turns its three buttons into optional callbacks that receive
 * the row itself. An integer state picks the visible buttons. The hide state deactivates the row
 * and removes it from the merchant screen controller's list. The view-ad state moves it to the
 * last sibling position, shows the discard and ad buttons and adds it to that list. The open state
 * swaps to the open button alone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TaldeNor;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using TaldeNor.Audio;

using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;

using System;
using PluginsTemplate.Managers;

namespace ClashOfClickers.UI
{
    public class MerchantRowControl : MonoBehaviour
    {
        [Header("Boton Discard")]
        [SerializeField]
        ControlInput _discardControlInput;

        [Header("Boton Play Ad")]
        [SerializeField]
        ControlInput _playAdControlInput;

        [Header("Boton Open")]
        [SerializeField]
        ControlInput _openControlInput;

        [Header("Contenido")]
        [SerializeField]
        Image _descriptionIcon;
        [SerializeField]
        Text _descriptionText;

        /// <summary>
        /// Callbacks receive the row rather than the offering, so the caller can read
        /// CurrentDocOfferingExtended or DescriptionIcon from it.
        /// </summary>
        Action<MerchantRowControl> OnDiscardButtonClickAction;
        Action<MerchantRowControl> OnPlayAdButtonClickAction;
        Action<MerchantRowControl> OnOpenButtonClickAction;

        private int _currentRowState;
        private DocOfferingExtended _currentDocOfferingExtended;

        #region Properties
        public DocOfferingExtended CurrentDocOfferingExtended
        {
            get
            {
                return _currentDocOfferingExtended;
            }
        }

        public Sprite DescriptionIcon
        {
            get
            {
                return _descriptionIcon.sprite;
            }
        }
        #endregion

        #region Public functions

        /// <summary>
        /// The state is applied first, so a hide state deactivates and unregisters the row before
        /// the offering is stored. The name and icon are set only for a non-null
        /// currentDocOfferingExtended; otherwise the previous text and icon stay.
        /// </summary>
        public void ConfigMerchantRow(int state, Sprite icon = null, DocOfferingExtended docOfferingExtended = null, Action<MerchantRowControl> onDiscardButtonClickAction = null, Action<MerchantRowControl> onPlayAdButtonClickAction = null, Action<MerchantRowControl> onOpenButtonClickAction = null, ScrollRect scrollRect = null, DocOfferingExtended currentDocOfferingExtended = null)
        {
            ChangeStateMerchantRow(state);

            _currentDocOfferingExtended = currentDocOfferingExtended;

            if(_currentDocOfferingExtended != null)
            {
                _descriptionText.text = Singleton<TextsInGameData>.Instance.GetOfferingName(currentDocOfferingExtended.docOffering.OfferKind);
                _descriptionIcon.sprite = icon;
            }

            OnDiscardButtonClickAction = onDiscardButtonClickAction;
            OnPlayAdButtonClickAction = onPlayAdButtonClickAction;
            OnOpenButtonClickAction = onOpenButtonClickAction;

            // Removing before adding keeps a single subscription per button when the row is
            // configured again.
            _discardControlInput.OnInputClickEvent -= OnDiscardButtonClick;
            _discardControlInput.OnInputClickEvent += OnDiscardButtonClick;

            _playAdControlInput.OnInputClickEvent -= OnPlayAdButtonClick;
            _playAdControlInput.OnInputClickEvent += OnPlayAdButtonClick;

            _openControlInput.OnInputClickEvent -= OnOpenButtonClick;
            _openControlInput.OnInputClickEvent += OnOpenButtonClick;
        }

        /// <summary>
        /// The state is compared with the screen controller's constants. The open state changes
        /// only button visibility, not the row's active flag or list membership. A value matching
        /// none of the constants is stored with no other effect.
        /// </summary>
        public void ChangeStateMerchantRow(int state)
        {
            _currentRowState = state;

            if(_currentRowState == BuilderMerchantScreenController.ScreenController.ROW_STATE_HIDE)
            {
                transform.gameObject.SetActive(false);
                _discardControlInput.gameObject.SetActive(false);
                _playAdControlInput.gameObject.SetActive(false);
                _openControlInput.gameObject.SetActive(false);

                BuilderMerchantScreenController.ScreenController.RemoveMerchantRow(this);
                
            }
            else if(_currentRowState == BuilderMerchantScreenController.ScreenController.ROW_STATE_VIEWAD)
            {
                // Moving the row to the last sibling places it after the other rows under the same
                // parent.
                transform.SetAsLastSibling();
                transform.gameObject.SetActive(true);
                _discardControlInput.gameObject.SetActive(true);
                _playAdControlInput.gameObject.SetActive(true);
                _openControlInput.gameObject.SetActive(false);

                BuilderMerchantScreenController.ScreenController.AddMerchantRow(this);
            }
            else if(_currentRowState == BuilderMerchantScreenController.ScreenController.ROW_STATE_OPEN)
            {
                _discardControlInput.gameObject.SetActive(false);
                _playAdControlInput.gameObject.SetActive(false);
                _openControlInput.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Re-reads the localized offering name for the stored offering's kind, so an offering must
        /// already be set by ConfigMerchantRow.
        /// </summary>
        public void UpdateTexts()
        {
            _descriptionText.text = Singleton<TextsInGameData>.Instance.GetOfferingName(_currentDocOfferingExtended.docOffering.OfferKind);
        }
        #endregion

        #region Events

        private void OnDiscardButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // The sound plays only when a callback is set, so unwired buttons stay silent.
            if(OnDiscardButtonClickAction != null)
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
                OnDiscardButtonClickAction(this);
            }
        }

        private void OnPlayAdButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if(OnPlayAdButtonClickAction != null)
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
                OnPlayAdButtonClickAction(this);
                // The analytics event is sent after the callback, using the stored offering's
                // description and value, so this path needs a non-null offering.
                Singleton<AnalyticsManager>.Instance.SendEventRewardedAds("Rewarded", "Mercader", _currentDocOfferingExtended.docOffering.Description, _currentDocOfferingExtended.docOffering.Val);
            }
        }

        private void OnOpenButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if(OnOpenButtonClickAction != null)
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
                OnOpenButtonClickAction(this);
            }
        }

        #endregion
    }
}
