/*
 * Fills the prestige panel's texts from the prestige, economy and user managers, and plays a timed
 * prestige effect built from Unity `Invoke` calls and tween curves. `Init` works out the extra
 * bonus the pending souls would give. It takes the multiplier with those souls minus the
 * multiplier without them, writes that and the other figures into the texts, then shows the
 * general panel with the effect panel hidden. `StartAnimation` shows the effect panel and an input
 * blocker, restarts the big ray tweens and schedules the mask, explosion, shock wave, ray hiding
 * and end notification. `EndAnimation` shows the result popup, removes the blocker and hides the
 * effect objects again.
 */
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using TaldeNor.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
	public class BuilderPanelPrestigeScreenView : TaldeNor.UI.ScreenView
	{
        /// <summary>
        /// Inspector references for the static prestige panel; the close, skill tree and prestige
        /// buttons are exposed below so a controller can hook their input.
        /// </summary>
        [Header("Panel General")]
        [SerializeField] private GameObject _panelGeneral;
        [SerializeField] private TaldeNor.UI.ControlInput _closeBtt;
        [SerializeField] private TaldeNor.UI.ControlInput _skillTreeBtt;
        [SerializeField] private GameObject _skillTreeNotification;
        [SerializeField] private TaldeNor.UI.ControlInput _doPrestigeBtt;
        [SerializeField] private Text _prestigePointsLifeTime;
        [SerializeField] private Text _prestigePointsBonusPerSoul;
        [SerializeField] private Text _prestigePointsTotalBonus;
        [SerializeField] private Text _prestigePointsDelta;
        [SerializeField] private Text _prestigePointsDeltaBonus;

        [Header("Animation")]
        [SerializeField] private GameObject _panelAnim;
        [SerializeField] private Animation _mask;
        [SerializeField] private GameObject _blockInput;

        [Header("Mascara oscura")]
        [SerializeField] private float _maskDelay = 3f;

        [Header("Frames de rayitos del horg")]
        [SerializeField] private float _raysDelay = 2f;

        [Header("Gran rayo de arriba")]
        [SerializeField] private Graphic _bigRay;
        /// <summary>
        /// The ray starts squashed to a tenth of its height and the scale curve grows it to full
        /// size.
        /// </summary>
        [SerializeField] private Vector3 _bigRayIniScale = new Vector3(1f,0.1f,1f);
        [SerializeField] private Vector3 _bigRayEndScale = new Vector3(1f,1f,1f);
        [SerializeField] private float _bigRayDuration = 0.5f;
        /// <summary>
        /// Also decides when the ray is hidden: at `_bigRayDelay + _bigRayDuration`, which is 3 +
        /// 0.5 = 3.5 s with the defaults.
        /// </summary>
        [SerializeField] private float _bigRayDelay = 3f;
        [SerializeField] private float _bigRayAlphaDuration = 0.5f;
        /// <summary>
        /// The alpha fade has its own delay, so it can overlap the scale curve or start after it.
        /// </summary>
        [SerializeField] private float _bigRayAlphaDelay = 3f;

        [Header("Explosion")]
        [SerializeField] private Animation _explosion;
        [SerializeField] private float _explosionDelay = 3f;

        [Header("Honda expansiva")]
        [SerializeField] private Animation _expansive;
        [SerializeField] private float _expansiveDelay = 3f;

        [Header("Pop up")]
        [SerializeField] private float _popupResultDelay = 4f;

        [SerializeField] private ParticleSystem _particles;

        public GameObject PanelGeneral { get { return _panelGeneral; } }
        public TaldeNor.UI.ControlInput CloseBtt { get { return _closeBtt; } }
        public TaldeNor.UI.ControlInput OpenSkillTreeBtt { get { return _skillTreeBtt; } }
        public TaldeNor.UI.ControlInput DoPrestigeBtt { get { return _doPrestigeBtt; } }

        /// <summary>
        /// Exposed for other code that needs the effect timings.
        /// </summary>
        public float RaysDelay { get { return _raysDelay; } }
        public float BigRayDelay { get { return _bigRayDelay; } }

        /// <summary>
        /// The per-soul bonus is a difference of two multipliers scaled to percent. For example, if
        /// the multiplier is 1.5 with the new souls and 1.2 without them, the text shows 0.3 × 100
        /// = 30.
        /// </summary>
        public void Init() {
            TaldeNor.DataTypes.CocInt baseSouls    = TaldeNor.DesignPatterns.Singleton<PrestigeManager>.Instance.GetBasePrestigePoints();
            TaldeNor.DataTypes.CocInt bonusPerSoul = TaldeNor.DesignPatterns.Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.CalculatePrestigeMultiplier(baseSouls + TaldeNor.DesignPatterns.Singleton<UserManager>.Instance.LifetimePrestigePoints);
            bonusPerSoul -= TaldeNor.DesignPatterns.Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.CalculatePrestigeMultiplier(TaldeNor.DesignPatterns.Singleton<UserManager>.Instance.LifetimePrestigePoints);
            bonusPerSoul *= 100;

            _prestigePointsLifeTime.text = TaldeNor.DesignPatterns.Singleton<UserManager>.Instance.LifetimePrestigePoints.ToPrettyString(2);
            _prestigePointsBonusPerSoul.text = (TaldeNor.DesignPatterns.Singleton<EconomyManager>.Instance.CalculatePrestigeMultiplierBase() * 100).ToString("#0") + " %";
            // With no lifetime souls the total bonus is written as a literal "0 %" and the total
            // multiplier is not queried.
            if(TaldeNor.DesignPatterns.Singleton<UserManager>.Instance.LifetimePrestigePoints > 0) {
                _prestigePointsTotalBonus.text = (TaldeNor.DesignPatterns.Singleton<EconomyManager>.Instance.CalculatePrestigeMultiplier() * 100).ToPrettyString(2) + " %";
            }
            else {
                _prestigePointsTotalBonus.text = "0 %";
            }
            // The localized `TextsInGameData` templates receive the formatted number as their
            // single format argument.
            _prestigePointsDeltaBonus.text = string.Format(TaldeNor.DesignPatterns.Singleton<TextsInGameData>.Instance.PRESTIGE_BONUS_DESC, bonusPerSoul.ToPrettyString(2));
            _prestigePointsDelta.text = string.Format(TaldeNor.DesignPatterns.Singleton<TextsInGameData>.Instance.PRESTIGE_SOULS_DESC, baseSouls.ToPrettyString(2));

            _panelGeneral.SetActive(true);
            _panelAnim.SetActive(false);
            // Clears particles and effect objects that may be left over from an earlier run, so
            // the panel opens still.
            DisableAnimation();
        }

        /// <summary>
        /// Each call restarts the whole sequence from zero. The input blocker stays on until
        /// `EndAnimation` turns it off.
        /// </summary>
        public void StartAnimation() {
            _panelAnim.SetActive(true);
            _blockInput.SetActive(true);

            // Animation
            // Se reinician las animaciones, se vuelven a posicionar los objetos y se le aplican los tweens desde cero
            // Luego se hacen invisibles para que sean visibles al siguiente delay segun cada tween, eso hay que tenerlo en cuenta a la hora de establecer los "endDelay"

            // Mask
            _mask.gameObject.SetActive(false);
            Invoke("PlayMask", _maskDelay);

            // Alpha is forced back to 1 because the previous run's fade left the ray transparent,
            // and the scale is reset before the new curve starts.
            _bigRay.gameObject.SetActive(true);
            _bigRay.color = new Color(_bigRay.color.r, _bigRay.color.g, _bigRay.color.b, 1);
            TaldeNor.DesignPatterns.Singleton<TaldeNor.UI.TweenManager>.Instance.TryStopPositionCurve(_bigRay);
            _bigRay.transform.localScale = _bigRayIniScale;
            // Scales from the initial to the final size with EaseOutCubic after `_bigRayDelay`,
            // while the next curve fades alpha from 1 to 0.
            TaldeNor.DesignPatterns.Singleton<TaldeNor.UI.TweenManager>.Instance.NewScaleCurve(_bigRay, _bigRayIniScale, _bigRayEndScale, _bigRayDuration, TaldeNor.UI.TweenManager.Easing.EaseOutCubic, _bigRayDelay, TaldeNor.UI.TweenManager.LoopMode.None, 100000, false, false, null);
            TaldeNor.DesignPatterns.Singleton<TaldeNor.UI.TweenManager>.Instance.NewColorCurveAlpha(_bigRay, 1, 0, _bigRayAlphaDuration, TaldeNor.UI.TweenManager.Easing.EaseOutCubic, _bigRayAlphaDelay, TaldeNor.UI.TweenManager.LoopMode.None, 100000, false, false, null);
            // Hides the ray once its scale curve has finished.
            Invoke("DisapearBigRay", _bigRayDelay + _bigRayDuration);
            
            _explosion.gameObject.SetActive(false);
            Invoke("PlayExplosion", _explosionDelay);

            _expansive.gameObject.SetActive(false);
            Invoke("PlayExpansive", _expansiveDelay);

            // Particles start at once; only `DisableAnimation` stops them.
            _particles.Play();

            // When this fires it notifies `GameBuilderManager` that the effect is over.
            Invoke("NotifyEndAnimation", _popupResultDelay);
        }

        /// <summary>
        /// Shows the result popup and undoes what `StartAnimation` turned on.
        /// </summary>
        public void EndAnimation() {
            PopupsScreenController.PrestigeResultPopup.Show();
            _blockInput.SetActive(false);
            _panelAnim.SetActive(false);
            DisableAnimation();
        }

        public void EnableSkillTreeNotification(bool enable) {
            _skillTreeNotification.SetActive(enable);
        }

        /// <summary>
        /// Leaves the big ray alone, because `DisapearBigRay` and the next `StartAnimation` handle
        /// it.
        /// </summary>
        private void DisableAnimation() {
            _particles.Stop();
            _expansive.gameObject.SetActive(false);
            _explosion.gameObject.SetActive(false);
            _mask.gameObject.SetActive(false);
        }

        private void DisapearBigRay() {
            _bigRay.gameObject.SetActive(false);
        }

        /// <summary>
        /// `Rewind` before `Play` makes a replay start from the first frame rather than from where
        /// the last one stopped; the two methods below follow the same pattern.
        /// </summary>
        private void PlayExpansive() {
            _expansive.gameObject.SetActive(true);
            _expansive.Rewind();
            _expansive.Play();
        }

        private void PlayExplosion() {
            _explosion.gameObject.SetActive(true);
            _explosion.Rewind();
            _explosion.Play();
        }

        private void PlayMask() {
            _mask.gameObject.SetActive(true);
            _mask.Rewind();
            _mask.Play();
        }

        /// <summary>
        /// Target of the delayed `Invoke` in `StartAnimation`; it hands the end of the effect to
        /// `GameBuilderManager`.
        /// </summary>
        private void NotifyEndAnimation() {
            TaldeNor.DesignPatterns.Singleton<ClashOfClickers.Managers.GameBuilderManager>.Instance.NotifyPrestigeEndAnim();
        }
    }
}
