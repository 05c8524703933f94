/*
 * The overlay is driven entirely by show and hide calls from the tutorial steps. Apart from its
 * scene references, it keeps only the hand's and the highlight's current targets and the running
 * drag loop. Point and Mask record a Transform, and LateUpdate moves the hand or highlight onto it
 * every frame. DisableDragging stops the drag loop and clears the hand's target, and Point,
 * DragBetweenControlInputs and DisablePointer all call it first, so each one replaces whatever the
 * hand was doing. The mission panels are animated with TweenManager scale and CanvasGroup alpha
 * curves, and any curve already running on the same object is stopped before a new one starts.
 */
using System;
using System.Collections;

using TaldeNor.UI;

using UnityEngine;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// The tutorial's overlay: input masks, the pointing hand, the info and context texts, the
    /// interstitials and the mission panels. Positions and pointer placements are scene values
    /// (the public floats below) that the tutorial steps pass back to these methods.
    /// </summary>
    public class TutorialScreenView : ScreenView
    {
        [Header("Masks")]
        /// <summary>
        /// Full-screen input catcher; while active, taps reach it instead of the screens below.
        /// </summary>
        [SerializeField] private ControlInput _screenMask = null;
        /// <summary>
        /// Target in this view that the hand can point to when the tap zone is the whole world.
        /// </summary>
        [SerializeField] private ControlInput _tapHandPointTo = null;
        /// <summary>
        /// Toggled only by ActivateScreenBackground and DisableScreenBackground.
        /// </summary>
        [SerializeField] private GameObject _screenBackground = null;
        /// <summary>
        /// Toggled only by MaskPrefight and DisablePrefightMask.
        /// </summary>
        [SerializeField] private GameObject _prefightMask = null;
        /// <summary>
        /// Highlight that sits over the masked element and follows it.
        /// </summary>
        [SerializeField] private Image _graphicMask = null;

        [Header("Pointer")]
        [SerializeField] private Image _pointer = null;
        /// <summary>
        /// Seconds the hand takes to go from one end of a drag to the other.
        /// </summary>
        [SerializeField] private float _dragDuration = 1f;

        [Header("Texts")]
        [SerializeField] private Text _bigInfoText = null;
        [SerializeField] private Text _smallInfoText = null;
        /// <summary>
        /// The panel is what gets placed and toggled; its wording goes into _messageText.
        /// </summary>
        [SerializeField] private GameObject _messagePanel = null;
        [SerializeField] private Text _messageText = null;
        /// <summary>
        /// Addressed by index in ActivateInterstitial and DesactivateInterstitial; an index outside
        /// the array is ignored.
        /// </summary>
        [SerializeField] private GameObject[] _interstitials = null;

        [Header("Missions")]
        [SerializeField] private Image _missionPanel = null;
        [SerializeField] private Text _missionInfoText = null;
        /// <summary>
        /// Set to an empty string when a mission has no counter.
        /// </summary>
        [SerializeField] private Text _missionResultText = null;
        /// <summary>
        /// Hidden each time the mission panel is shown and popped in when the mission completes.
        /// </summary>
        [SerializeField] private Image _missionCheck = null;
        /// <summary>
        /// Each of these four missions has a container, a check, a name and a text. They are
        /// exposed through the properties below so that tutorial steps can pass the containers and
        /// checks to AnimationShowStep and AnimationCompleteStep.
        /// </summary>
        [SerializeField] private Image _orbRecollectionContainer = null;
        [SerializeField] private Image _orbRecollectionCheck = null;
        [SerializeField] private Text _orbRecollectionName = null;
        [SerializeField] private Text _orbRecollectionText = null;
        [SerializeField] private Image _purchaseUpgradeContainer = null;
        [SerializeField] private Image _purchaseUpgradeCheck = null;
        [SerializeField] private Text _purchaseUpgradeName = null;
        [SerializeField] private Text _purchaseUpgradeText = null;
        [SerializeField] private Image _recruitUnitsContainer = null;
        [SerializeField] private Image _recruitUnitsCheck = null;
        [SerializeField] private Text _recruitUnitsName = null;
        [SerializeField] private Text _recruitUnitsText = null;
        [SerializeField] private Image _winBattleContainer = null;
        [SerializeField] private Image _winBattleCheck = null;
        [SerializeField] private Text _winBattleName = null;
        [SerializeField] private Text _winBattleText = null;

        [Header("Step animations")]
        [SerializeField] private float _stepShowDuration = 0.5f;
        /// <summary>
        /// Length of the check's pop in AnimationCompleteStep, which finishes before the fade
        /// starts.
        /// </summary>
        [SerializeField] private float _stepCheckDuration = 0.5f;
        /// <summary>
        /// Used twice: for the shrink in AnimationHideStep and for the fade-out in
        /// AnimationCompleteStep.
        /// </summary>
        [SerializeField] private float _stepHideDuration = 0.5f;

        [Header("Layout")]
        // Hand placement around each target (radius and angle in degrees) and the vertical
        // position of each text, named after the tutorial step that uses them.
        public float PointerRadius_01, PointerRadius_02, PointerRadius_03, PointerRadius_04,
            PointerRadius_05, PointerRadius_06, PointerRadius_07, PointerRadius_08,
            PointerRadius_09, PointerRadius_10, PointerRadius_11, PointerRadius_12,
            PointerRadius_13, PointerRadius_14, PointerRadius_15, PointerRadius_16,
            PointerRadius_17, PointerRadius_18, PointerRadius_19, PointerRadius_20,
            PointerRadius_22, PointerRadius_23, PointerRadius_24, PointerRadius_25,
            PointerRadius_26, PointerRadius_29, PointerRadius_30, PointerRadius_31,
            PointerRadius_32, PointerRadius_33, PointerRadius_34, PointerRadius_35,
            PointerRadius_Prestige_1_01, PointerRadius_Prestige_1_02,
            PointerRadius_Prestige_1_03, PointerRadius_Prestige_1_04,
            PointerRadius_Prestige_1_05, PointerRadius_Prestige_1_06,
            PointerRadius_Prestige_2_01, PointerRadius_Prestige_2_02,
            PointerRadius_Prestige_2_03, PointerRadius_Prestige_2_04,
            PointerRadius_Prestige_2_05, PointerRadius_Prestige_2_06,
            PointerRadius_Prestige_2_07, PointerRadius_RankUp_01, PointerRadius_RankUp_02,
            PointerRadius_RankUp_03, PointerRadius_RankUp_04, PointerRadius_RankUp_05,
            PointerRadius_RankUp_06, PointerRadius_RankUp_07, PointerRadius_SkillTree01,
            PointerRadius_SkillTree02;
        public float PointerAngle_01, PointerAngle_02, PointerAngle_03, PointerAngle_04,
            PointerAngle_05, PointerAngle_06, PointerAngle_07, PointerAngle_08,
            PointerAngle_09, PointerAngle_10, PointerAngle_11, PointerAngle_12,
            PointerAngle_13, PointerAngle_14, PointerAngle_15, PointerAngle_16,
            PointerAngle_17, PointerAngle_18, PointerAngle_19, PointerAngle_20,
            PointerAngle_22, PointerAngle_23, PointerAngle_24, PointerAngle_25,
            PointerAngle_26, PointerAngle_29, PointerAngle_30, PointerAngle_31,
            PointerAngle_32, PointerAngle_33, PointerAngle_34, PointerAngle_35,
            PointerAngle_Prestige_1_01, PointerAngle_Prestige_1_02,
            PointerAngle_Prestige_1_03, PointerAngle_Prestige_1_04,
            PointerAngle_Prestige_1_05, PointerAngle_Prestige_1_06,
            PointerAngle_Prestige_2_01, PointerAngle_Prestige_2_02,
            PointerAngle_Prestige_2_03, PointerAngle_Prestige_2_04,
            PointerAngle_Prestige_2_05, PointerAngle_Prestige_2_06,
            PointerAngle_Prestige_2_07, PointerAngle_RankUp_01, PointerAngle_RankUp_02,
            PointerAngle_RankUp_04, PointerAngle_RankUp_05, PointerAngle_RankUp_06,
            PointerAngle_RankUp_07, PointerAngle_SkillTree01, PointerAngle_SkillTree02;
        /// <summary>
        /// These are local Y values of the kind ShowAt writes; X and Z of the element stay as
        /// placed in the scene.
        /// </summary>
        public float PosBigInfo_1, PosBigInfo_2, PosBigInfo_3, PosBigInfo_4, PosBigInfo_5,
            PosBigInfo_6, PosBigInfo_7, PosBigInfo_SKILLTREE_1;
        public float PosSmallInfo_BattleHero, PosSmallInfo_GoBattle_1, PosSmallInfo_GoBattle_2,
            PosSmallInfo_GoBattle_3, PosSmallInfo_Recruit_1, PosSmallInfo_Recruit_2,
            PosSmallInfo_SecondUnit, PosSmallInfo_ThirdUnit;
        public float PosFeedbackInfo_1, PosFeedbackInfo_2, PosFeedbackInfo_3, PosFeedbackInfo_4,
            PosFeedbackInfo_5, PosFeedbackInfo_6, PosFeedbackInfo_7;
        public float PosContextMsg_1, PosContextMsg_2, PosContextMsg_3, PosContextMsg_4,
            PosContextMsg_5, PosContextMsg_6, PosContextMsg_7, PosContextMsg_8,
            PosContextMsg_9, PosContextMsg_10, PosContextMsg_11, PosContextMsg_12,
            PosContextMsg_13, PosContextMsg_14, PosContextMsg_15, PosContextMsg_16,
            PosContextMsg_16_1, PosContextMsg_17, PosContextMsg_18, PosContextMsg_19,
            PosContextMsg_20, PosContextMsg_21, PosContextMsg_22, PosContextMsg_APPLE_1,
            PosContextMsg_APPLE_2, PosContextMsg_MEAD_1, PosContextMsg_MEAD_2,
            PosContextMsg_RANKUP_1, PosContextMsg_RANKUP_2, PosContextMsg_SKILLTREE_1,
            PosContextMsg_SKILLTREE_2;

        /// <summary>
        /// LateUpdate keeps the hand on this Transform each frame. It is null while the hand is
        /// hidden and also while it is dragging, so LateUpdate does not overwrite the positions the
        /// Drag coroutine sets.
        /// </summary>
        private Transform _pointerTarget;
        /// <summary>
        /// Stored together with _pointerAngle so that LateUpdate can recompute the offset every
        /// frame.
        /// </summary>
        private float _pointerRadius;
        private float _pointerAngle;
        /// <summary>
        /// Only DisableGraphicMask clears this; until then the highlight keeps tracking the target.
        /// </summary>
        private Transform _maskTarget;
        /// <summary>
        /// The endless Drag loop. It is null when no drag runs, which lets DisableDragging be
        /// called at any time.
        /// </summary>
        private Coroutine _dragCoroutine;

        #region Properties

        /// <summary>
        /// Exposed so that tutorial steps can point at or listen to these two controls, which live
        /// in this view.
        /// </summary>
        public ControlInput ScreenMask => _screenMask;
        public ControlInput TapHandPointTo => _tapHandPointTo;

        /// <summary>
        /// AnimationCompleteStep needs a container's CanvasGroup, which AnimationShowStep adds if
        /// it is missing, so a container must be shown through AnimationShowStep before it is
        /// completed.
        /// </summary>
        public Image OrbRecollectionContainer => _orbRecollectionContainer;
        public Image OrbRecollectionCheck => _orbRecollectionCheck;
        public Text OrbRecollectionName => _orbRecollectionName;
        public Text OrbRecollectionText => _orbRecollectionText;
        public Image PurchaseUpgradeContainer => _purchaseUpgradeContainer;
        public Image PurchaseUpgradeCheck => _purchaseUpgradeCheck;
        public Text PurchaseUpgradeName => _purchaseUpgradeName;
        public Text PurchaseUpgradeText => _purchaseUpgradeText;
        public Image RecruitUnitsContainer => _recruitUnitsContainer;
        public Image RecruitUnitsCheck => _recruitUnitsCheck;
        public Text RecruitUnitsName => _recruitUnitsName;
        public Text RecruitUnitsText => _recruitUnitsText;
        public Image WinBattleContainer => _winBattleContainer;
        public Image WinBattleCheck => _winBattleCheck;
        public Text WinBattleName => _winBattleName;
        public Text WinBattleText => _winBattleText;

        #endregion

        #region Masks and background

        public void ActivateScreenInputMask()
        {
            _screenMask.gameObject.SetActive(true);
        }

        public void DisableScreenInputMask()
        {
            _screenMask.gameObject.SetActive(false);
        }

        /// <summary>
        /// This reads activeSelf rather than activeInHierarchy, so it reports the mask's own flag
        /// even when this view itself is hidden.
        /// </summary>
        public bool IsScreenMaskActive()
        {
            return _screenMask.gameObject.activeSelf;
        }

        public void ActivateScreenBackground()
        {
            _screenBackground.SetActive(true);
        }

        public void DisableScreenBackground()
        {
            _screenBackground.SetActive(false);
        }

        public void MaskPrefight()
        {
            _prefightMask.SetActive(true);
        }

        public void DisablePrefightMask()
        {
            _prefightMask.SetActive(false);
        }

        /// <summary>
        /// Highlights the control, or the graphic that shows it when one is given, and keeps
        /// following it while it moves.
        /// </summary>
        public void MaskControlInputAndFollow(ControlInput controlInput, Graphic visualMaskedGraphic = null)
        {
            // When a graphic is given, the highlight sits on the graphic's Transform instead of
            // the control's.
            Mask((visualMaskedGraphic != null) ? visualMaskedGraphic.transform : controlInput.transform);
        }

        public void MaskGraphicAndFollow(Graphic graphic)
        {
            Mask(graphic.transform);
        }

        public void DisableGraphicMask()
        {
            // Clearing the target stops LateUpdate from moving the highlight while it is hidden.
            _maskTarget = null;
            _graphicMask.gameObject.SetActive(false);
        }

        #endregion

        #region Pointer

        /// <summary>
        /// The hand is placed at the control right away and then kept there by LateUpdate while the
        /// control moves.
        /// </summary>
        public void PointControlInputAndFollow(ControlInput controlInput, float radius, float angle)
        {
            Point(controlInput.transform, radius, angle);
        }

        public void PointGraphicAndFollow(Graphic graphic, float radius, float angle)
        {
            Point(graphic.transform, radius, angle);
        }

        public void DisablePointer()
        {
            // DisableDragging also clears the follow target and hides the hand, so one call ends
            // both pointing and dragging.
            DisableDragging();
        }

        /// <summary>
        /// Moves the hand from one control to the other over and over, until DisableDragging.
        /// </summary>
        public void DragBetweenControlInputs(ControlInput from, ControlInput to, float radius, float angle)
        {
            // This stops any earlier drag so two loops never move the hand, and it clears
            // _pointerTarget so LateUpdate leaves the coroutine's positions alone.
            DisableDragging();
            _pointer.gameObject.SetActive(true);
            // The offset is worked out once here, while the two ends are read again every frame
            // inside Drag.
            _dragCoroutine = StartCoroutine(Drag(from.transform, to.transform, PointerOffset(radius, angle)));
        }

        public void DisableDragging()
        {
            // With no drag running there is nothing to stop, but the hand is still hidden below.
            if (_dragCoroutine != null)
            {
                StopCoroutine(_dragCoroutine);
                _dragCoroutine = null;
            }
            _pointerTarget = null;
            _pointer.gameObject.SetActive(false);
        }

        #endregion

        #region Texts and interstitials

        /// <summary>
        /// ShowAt both places and activates the element, so the text appears at the new height.
        /// </summary>
        public void ActivateBigInfoText(string text, float posY)
        {
            ShowAt(_bigInfoText.gameObject, posY);
            _bigInfoText.text = text;
        }

        public void DeactivateBigInfoText()
        {
            _bigInfoText.gameObject.SetActive(false);
        }

        public void ActivateSmallInfoText(string text, float posY)
        {
            ShowAt(_smallInfoText.gameObject, posY);
            _smallInfoText.text = text;
        }

        public void DeactivateSmallInfoText()
        {
            _smallInfoText.gameObject.SetActive(false);
        }

        public void ActivateMessageTutorial(string text, float posY)
        {
            ShowAt(_messagePanel, posY);
            _messageText.text = text;
        }

        public void DesactiveMessageTutorial()
        {
            _messagePanel.SetActive(false);
        }

        /// <summary>
        /// An index the scene has no interstitial for shows nothing.
        /// </summary>
        public void ActivateInterstitial(int index)
        {
            if (index >= 0 && index < _interstitials.Length)
            {
                _interstitials[index].SetActive(true);
            }
        }

        public void DesactivateInterstitial(int index)
        {
            // This uses the same bounds as ActivateInterstitial, so an unknown index hides
            // nothing.
            if (index >= 0 && index < _interstitials.Length)
            {
                _interstitials[index].SetActive(false);
            }
        }

        #endregion

        #region Missions

        /// <summary>
        /// result may be null for a mission without a counter.
        /// </summary>
        public void ShowMissionPanel(string info, string result)
        {
            _missionInfoText.text = info;
            // Passing null here blanks the counter instead of leaving a previous mission's value
            // on screen.
            SetMissionPanelResult(result);
            // No onShown callback is given; the mission check starts hidden.
            AnimationShowStep(_missionPanel, null, _missionCheck);
        }

        public void SetMissionPanelResult(string result)
        {
            _missionResultText.text = result ?? string.Empty;
        }

        public void ShowCheckAndHideMissionPanel()
        {
            // This relies on the CanvasGroup that AnimationShowStep added when the panel was
            // shown, so ShowMissionPanel must have run first.
            AnimationCompleteStep(_missionPanel.GetComponent<CanvasGroup>(), _missionCheck);
        }

        /// <summary>
        /// Shows a mission container growing from nothing, with its check hidden until the mission
        /// is done; onShown runs when it has fully grown.
        /// </summary>
        public void AnimationShowStep(Graphic container, Action onShown = null, Graphic check = null)
        {
            // AnimationCompleteStep fades the container through this CanvasGroup, so it is made
            // here if the container has none and made opaque again for every showing.
            CanvasGroup canvasGroup = container.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = container.gameObject.AddComponent<CanvasGroup>();
            }
            // Stopping a fade left over from AnimationCompleteStep prevents it from pulling the
            // alpha back to 0 after the reset below.
            TweenManager.Instance.TryStopCanvasGroupAlphaCurve(canvasGroup);
            canvasGroup.alpha = 1f;

            // The container is activated again because AnimationHideStep and AnimationCompleteStep
            // leave it inactive.
            container.gameObject.SetActive(true);
            if (check != null)
            {
                check.gameObject.SetActive(false);
            }
            // The scale restarts from zero even if a previous grow or shrink was only part done.
            TweenManager.Instance.TryStopScaleCurve(container);
            TweenManager.Instance.NewScaleCurve(container, Vector3.zero, Vector3.one, _stepShowDuration, TweenManager.Easing.EaseOutElastic,
                0f, TweenManager.LoopMode.None, 100000f, false, false, () =>
                {
                    if (onShown != null)
                    {
                        onShown();
                    }
                });
        }

        public void AnimationHideStep(Graphic container, Action onHidden = null)
        {
            // Neither the alpha nor the check is touched here. The container is deactivated only
            // when the shrink reaches zero, and onHidden runs after that.
            TweenManager.Instance.TryStopScaleCurve(container);
            TweenManager.Instance.NewScaleCurve(container, Vector3.one, Vector3.zero, _stepHideDuration, TweenManager.Easing.EaseInCubic,
                0f, TweenManager.LoopMode.None, 100000f, false, false, () =>
                {
                    container.gameObject.SetActive(false);
                    if (onHidden != null)
                    {
                        onHidden();
                    }
                });
        }

        /// <summary>
        /// Marks a mission done: the check pops in, then the container fades out and is hidden,
        /// then onCompleted runs.
        /// </summary>
        public void AnimationCompleteStep(CanvasGroup container, Graphic check, Action onCompleted = null)
        {
            // The check is activated before its scale curve. The fade starts only when the pop
            // ends, so with the default durations the whole step takes 0.5 + 0.5 = 1 second before
            // onCompleted.
            check.gameObject.SetActive(true);
            TweenManager.Instance.TryStopScaleCurve(check);
            TweenManager.Instance.NewScaleCurve(check, Vector3.zero, Vector3.one, _stepCheckDuration, TweenManager.Easing.EaseOutElastic,
                0f, TweenManager.LoopMode.None, 100000f, false, false, () =>
                {
                    TweenManager.Instance.TryStopCanvasGroupAlphaCurve(container);
                    TweenManager.Instance.NewCanvasGroupAlphaCurve(container, 1f, 0f, _stepHideDuration, TweenManager.Easing.EaseOutQuad,
                        0f, TweenManager.LoopMode.None, 100000f, false, false, () =>
                        {
                            // The alpha stays at 0 after this, until the next AnimationShowStep
                            // sets it back to 1.
                            container.gameObject.SetActive(false);
                            if (onCompleted != null)
                            {
                                onCompleted();
                            }
                        });
                });
        }

        #endregion

        #region Private

        /// <summary>
        /// The hand and the highlight follow their targets after everything else has moved.
        /// </summary>
        private void LateUpdate()
        {
            if (_pointerTarget != null)
            {
                // The offset is recomputed from the stored radius and angle because Point keeps
                // only those, not the vector.
                _pointer.transform.position = _pointerTarget.position + PointerOffset(_pointerRadius, _pointerAngle);
            }
            if (_maskTarget != null)
            {
                // The highlight sits exactly on its target with no offset.
                _graphicMask.transform.position = _maskTarget.position;
            }
        }

        private void Point(Transform target, float radius, float angle)
        {
            // This ends any drag and resets the hand before the new target is stored.
            DisableDragging();
            _pointerTarget = target;
            _pointerRadius = radius;
            _pointerAngle = angle;
            // The position is set at once so the hand does not appear for a frame at its old place
            // before LateUpdate runs.
            _pointer.transform.position = target.position + PointerOffset(radius, angle);
            _pointer.gameObject.SetActive(true);
        }

        private void Mask(Transform target)
        {
            _maskTarget = target;
            // As with the hand, it is placed immediately rather than waiting for LateUpdate.
            _graphicMask.transform.position = target.position;
            _graphicMask.gameObject.SetActive(true);
        }

        /// <summary>
        /// The hand sits radius away from its target in the direction of angle (degrees,
        /// counter-clockwise from the right).
        /// </summary>
        private Vector3 PointerOffset(float radius, float angle)
        {
            // Vector3.right is rotated about Z by the angle and then scaled. For example, radius
            // 100 with angle 90 gives (0, 100, 0), directly above the target, and angle 0 gives
            // (100, 0, 0), to its right.
            return Quaternion.Euler(0f, 0f, angle) * Vector3.right * radius;
        }

        private IEnumerator Drag(Transform from, Transform to, Vector3 offset)
        {
            // The loop never ends on its own; only StopCoroutine in DisableDragging stops it.
            while (true)
            {
                // Time advances by each frame's delta. With a _dragDuration of 1 at 60 frames a
                // second, this gives about 60 steps with t from 0 up to just under 1. A duration
                // of 0 or less skips the loop, and the hand stays at the end point.
                for (float time = 0f; time < _dragDuration; time += Time.deltaTime)
                {
                    // The ends are read every frame, so the hand follows controls that move during
                    // the drag.
                    _pointer.transform.position = Vector3.Lerp(from.position, to.position, time / _dragDuration) + offset;
                    yield return null;
                }
                // The last step stops just short of t = 1, so the hand is snapped to the end.
                // After one frame it jumps back to the start.
                _pointer.transform.position = to.position + offset;
                yield return null;
            }
        }

        private void ShowAt(GameObject element, float posY)
        {
            // Only the local Y changes; X and Z keep the values set in the scene.
            Vector3 position = element.transform.localPosition;
            position.y = posY;
            element.transform.localPosition = position;
            element.SetActive(true);
        }

        #endregion
    }
}
