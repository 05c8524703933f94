/*
 * Drives one hero slot of a battle deck. Configure loads a hero's data, portrait, class icon, rank
 * color and three skill icons, or hides all of them for a negative id, and wires up the click
 * callbacks. SetState then switches between the ready, in-battle and dead visuals: it fades
 * overlays through TweenManager and runs a coroutine that grows or shrinks the slot of the hero's
 * first type-2 skill. Each transition depends on the state stored by the previous SetState call,
 * so the order of calls decides whether a change fades or snaps. Awake must run before Configure,
 * because it creates the skill icons and records the overlay alphas and the base slot size.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;

using TaldeNor.UI;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;

using ClashOfClickers.Managers;
using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;

namespace ClashOfClickers.UI
{
    public class BattleHeroDeckButton : MonoBehaviour
    {
        /// <summary>
        /// READY is the default value of this enum, so a fresh button already counts as ready and
        /// its first SetState(READY) snaps instead of fading.
        /// </summary>
        public enum HeroState
        {
            READY,
            IN_BATTLE,
            DEAD
        }

        [Header("Basic Info")]
        [SerializeField]
        private Image _heroClassImage;
        [SerializeField]
        private GameObject _heroDeckNumberGameObject;
        [SerializeField]
        private Text _heroDeckNumberText;
        [SerializeField]
        private Image _heroImage;
        [SerializeField]
        private Image _heroBackground;

        [Header("In Battle State")]
        [SerializeField]
        private Image _heroInBattleOverlayImage;
        /// <summary>
        /// Alpha of the overlay as authored in the inspector, captured in Awake; it is the fade-in
        /// target and the fade-out start.
        /// </summary>
        private float _inBattleStateActivatedAlpha;

        [Header("In Dead State")]
        [SerializeField]
        private Image _heroDeadOverlayImage;
        [SerializeField]
        private Image _heroDeadSkullImage;
        private float _deadStateActivatedAlpha;

        [Header("Skills")]
        [SerializeField]
        private SkillIconControl _skillIconControlPrefab;

        [SerializeField]
        private RectTransform _skillRectTransform1;
        [SerializeField]
        private RectTransform _skillRectTransform2;
        [SerializeField]
        private RectTransform _skillRectTransform3;

        [Header("Skills Animation Parameters")]
        [SerializeField]
        private Vector2 _powerupModeFinalSize = new Vector2(200.0f, 200.0f);
        [SerializeField]
        private float _powerupModeAnimationDuration = 0.5f;
        [SerializeField]
        private TweenManager.Easing _powerupModeAnimationEasing = TweenManager.Easing.EaseOutBounce;

        /// <summary>
        /// Read from _skillRectTransform2 but applied to all three slots, so the three slots are
        /// expected to share one base size.
        /// </summary>
        private Vector2 _powerupModeOriginalSize;

        /// <summary>
        /// Handle of the running resize coroutine, kept so that a new transition or a reconfigure
        /// can stop it before it writes more sizes.
        /// </summary>
        private Coroutine _animateSkillsToPowerupModeCoroutine;

        [Header("Buttons")]
        [SerializeField]
        private CocButton _heroButton;
        [SerializeField]
        private CocButton _skillButton1;
        [SerializeField]
        private CocButton _skillButton2;
        [SerializeField]
        private CocButton _skillButton3;

        private HeroState _heroCurrentState;

        private int _heroId;
        private HeroData _heroData;
        private DocHero _docHero;
        private Action _onHeroClickAction;
        private Action _onSkillClickAction;
        /// <summary>
        /// Slot of the first skill whose type is 2, or null when the hero has none; while null, the
        /// resize animation does nothing and no skill button is subscribed.
        /// </summary>
        private RectTransform _powerupSkillRectTransform;
        private Image _powerupCooldownOverlayImage;
        private SkillIconControl _powerupSkillIconControl;

        private SkillIconControl _skillIconControl1;
        private SkillIconControl _skillIconControl2;
        private SkillIconControl _skillIconControl3;

        public CocButton HeroButton
        {
            get { return _heroButton; }
        }

        /// <summary>
        /// Captures the authored values before anything changes them, then instantiates one icon
        /// per skill slot; SetParent with false keeps the prefab's local layout instead of its
        /// world position.
        /// </summary>
        void Awake()
        {
            _inBattleStateActivatedAlpha = _heroInBattleOverlayImage.color.a;
            _deadStateActivatedAlpha = _heroDeadOverlayImage.color.a;
            _powerupModeOriginalSize = _skillRectTransform2.sizeDelta;

            _skillIconControl1 = Instantiate(_skillIconControlPrefab);
            _skillIconControl2 = Instantiate(_skillIconControlPrefab);
            _skillIconControl3 = Instantiate(_skillIconControlPrefab);

            _skillIconControl1.gameObject.transform.SetParent(_skillRectTransform1.transform, false);
            _skillIconControl2.gameObject.transform.SetParent(_skillRectTransform2.transform, false);
            _skillIconControl3.gameObject.transform.SetParent(_skillRectTransform3.transform, false);

        }

        /// <summary>
        /// Can be called many times on the same button, so it first undoes what a previous hero set
        /// up. A negative heroId marks an empty slot: everything is hidden and only READY is
        /// applied, a path that never reads _docHero or _heroData.
        /// </summary>
        public void Configure(int heroId, int deckIndex, Action onHeroClickAction = null, Action onSkillClickAction = null)
        {
            // Reset some variables.
            if (_animateSkillsToPowerupModeCoroutine != null)
            {
                // Stopped before the slot reference is cleared and the sizes are reset, so a
                // running animation cannot keep resizing a slot after the reset below.
                StopCoroutine(_animateSkillsToPowerupModeCoroutine);
                _animateSkillsToPowerupModeCoroutine = null;
            }
            _powerupSkillRectTransform = null;

            _heroId = heroId;

            // Removing the handler before adding it keeps exactly one subscription however many
            // times Configure runs.
            _heroButton.ControlInput.OnInputClickEvent -= OnHeroClick;
            _heroButton.ControlInput.OnInputClickEvent += OnHeroClick;
            _onHeroClickAction = onHeroClickAction;

            // A previous hero may have left one slot at the enlarged powerup size.
            _skillRectTransform1.sizeDelta = _powerupModeOriginalSize;
            _skillRectTransform2.sizeDelta = _powerupModeOriginalSize;
            _skillRectTransform3.sizeDelta = _powerupModeOriginalSize;

            // All skill buttons are unsubscribed here; below, at most one is subscribed again, for
            // the powerup slot.
            _skillButton1.ControlInput.OnInputClickEvent -= OnSkillClick;
            _skillButton2.ControlInput.OnInputClickEvent -= OnSkillClick;
            _skillButton3.ControlInput.OnInputClickEvent -= OnSkillClick;
            _onSkillClickAction = onSkillClickAction;

            // Config depending on hero Id.
            if (heroId < 0)
            {
                _heroImage.gameObject.SetActive(false);
                _heroClassImage.gameObject.SetActive(false);
                _heroDeckNumberGameObject.SetActive(false);

                _skillIconControl1.gameObject.SetActive(false);
                _skillIconControl2.gameObject.SetActive(false);
                _skillIconControl3.gameObject.SetActive(false);

                SetState(HeroState.READY);
            }
            else
            {
                // The economy entry is looked up by the hero's type, not by its id.
                _heroData = UserManager.Instance.GetAllyHeroDataById(heroId);
                _docHero = EconomyManager.Instance.GetHeroes((int)_heroData.Type);

                _heroImage.gameObject.SetActive(true);
                _heroImage.sprite = HeroAssetsManager.Instance.GetHeroBattleCardSprite((int)_heroData.Type);
                _heroClassImage.gameObject.SetActive(true);
                _heroClassImage.sprite = GetClassSprite();
                _heroDeckNumberGameObject.SetActive(true);
                // deckIndex is shown exactly as passed, with no offset added.
                _heroDeckNumberText.text = deckIndex.ToString();
                _heroBackground.color = GetBackgroundColor();

                _skillIconControl1.gameObject.SetActive(true);
                _skillIconControl2.gameObject.SetActive(true);
                _skillIconControl3.gameObject.SetActive(true);

                SetSkillIcon(_skillIconControl1, _docHero.Skill1, _docHero.Skill1Type);
                SetSkillIcon(_skillIconControl2, _docHero.Skill2, _docHero.Skill2Type);
                SetSkillIcon(_skillIconControl3, _docHero.Skill3, _docHero.Skill3Type);

                // Only the first skill of type 2 becomes the powerup, so if several skills have
                // that type, the earliest slot wins. When none has it, the slot reference stays
                // null and no skill button reacts to clicks.
                if (_docHero.Skill1Type == 2)
                {
                    _powerupSkillRectTransform = _skillRectTransform1;
                    _powerupSkillIconControl = _skillIconControl1;
                    _skillButton1.ControlInput.OnInputClickEvent += OnSkillClick;
                }
                else if (_docHero.Skill2Type == 2)
                {
                    _powerupSkillRectTransform = _skillRectTransform2;
                    _powerupSkillIconControl = _skillIconControl2;
                    _skillButton2.ControlInput.OnInputClickEvent += OnSkillClick;
                }
                else if (_docHero.Skill3Type == 2)
                {
                    _powerupSkillRectTransform = _skillRectTransform3;
                    _powerupSkillIconControl = _skillIconControl3;
                    _skillButton3.ControlInput.OnInputClickEvent += OnSkillClick;
                }

                // Aliveness comes from the user's hero data. DEAD always fades the dead overlay
                // in, while READY animates only the overlay of the state the button was left in.
                if (_heroData.IsAlive)
                {
                    // Set specific visual state.
                    SetState(HeroState.READY);
                }
                else
                {
                    // Set specific visual state.
                    SetState(HeroState.DEAD);
                }
            }
        }

        // Method called for enabling and disabling states
        public void SetState(HeroState newHeroState)
        {
            // Each branch fades out only an overlay that the previous state actually showed. For
            // example, going from IN_BATTLE to READY fades the in-battle overlay out, while the
            // dead overlay, already hidden, just stays inactive.
            if (newHeroState == HeroState.READY)
            {
                ActivateInBattleState(false, _heroCurrentState == HeroState.IN_BATTLE);
                ActivateDeadState(false, _heroCurrentState == HeroState.DEAD);

                // With no powerup slot this returns at once; otherwise the slot snaps back to its
                // base size.
                AnimateSkillsToPowerupMode(false, false);
            }
            else if (newHeroState == HeroState.IN_BATTLE)
            {
                // Entering battle always animates, even when the button is already IN_BATTLE, so
                // the fade restarts from zero.
                ActivateInBattleState(true, true);
                ActivateDeadState(false, _heroCurrentState == HeroState.DEAD);

                if (_powerupSkillRectTransform != null)
                {
                    AnimateSkillsToPowerupMode(true, true);
                }

                // Tinting reconfigures only Combat skills; the other icons keep their previous
                // configuration.
                SetSkillIcon(_skillIconControl1, _docHero.Skill1, _docHero.Skill1Type, tint: true);
                SetSkillIcon(_skillIconControl2, _docHero.Skill2, _docHero.Skill2Type, tint: true);
                SetSkillIcon(_skillIconControl3, _docHero.Skill3, _docHero.Skill3Type, tint: true);
            }
            else if (newHeroState == HeroState.DEAD)
            {
                ActivateInBattleState(false, _heroCurrentState == HeroState.IN_BATTLE);
                ActivateDeadState(true, true);

                if (_powerupSkillRectTransform != null)
                {
                    // The shrink always starts from _powerupModeFinalSize, whatever size the slot
                    // has at that moment.
                    AnimateSkillsToPowerupMode(false, true);
                }

                // A dead hero's icons all go back to neutral, whatever their skill type.
                SetSkillIcon(_skillIconControl1, _docHero.Skill1, _docHero.Skill1Type, heroDead: true);
                SetSkillIcon(_skillIconControl2, _docHero.Skill2, _docHero.Skill2Type, heroDead: true);
                SetSkillIcon(_skillIconControl3, _docHero.Skill3, _docHero.Skill3Type, heroDead: true);
            }

            // Stored last so that the branches above can compare against the previous state.
            _heroCurrentState = newHeroState;
        }

        /// <summary>
        /// Forwards the cooldown fraction to the overlay image and the powerup icon; Unity clamps
        /// Image.fillAmount to 0..1. Each target is null-checked, so nothing happens when neither
        /// has been assigned.
        /// </summary>
        public void SetPowerupFillAmount(float fillAmount)
        {
            if (_powerupCooldownOverlayImage != null)
            {
                _powerupCooldownOverlayImage.fillAmount = fillAmount;
            }
            if (_powerupSkillIconControl != null)
            {
                _powerupSkillIconControl.SetCooldownFillAmount(fillAmount);
            }
        }

        /// <summary>
        /// Without animation the overlay is simply shown or hidden. With animation it is activated
        /// first so the fade can be seen, any color tween already running on it is stopped, and its
        /// alpha moves over 0.25 s between 0 and the captured alpha; only for a fade-out is the
        /// last flag passed to the tween true.
        /// </summary>
        private void ActivateInBattleState(bool activate, bool animate)
        {
            if (animate)
            {
                _heroInBattleOverlayImage.gameObject.SetActive(true);
                TweenManager.Instance.TryStopColorCurve(_heroInBattleOverlayImage);

                // Example: with an authored alpha of 0.6, fading in runs 0 → 0.6 and fading out
                // runs 0.6 → 0.
                float origin = activate ? 0 : _inBattleStateActivatedAlpha;
                float destiny = activate ? _inBattleStateActivatedAlpha : 0;

                TweenManager.Instance.NewColorCurveAlpha(_heroInBattleOverlayImage,
                                                         origin,
                                                         destiny,
                                                         0.25f,
                                                         TweenManager.Easing.Linear,
                                                         0,
                                                         TweenManager.LoopMode.None,
                                                         100000.0f,
                                                         false,
                                                         !activate);
            }
            else
            {
                _heroInBattleOverlayImage.gameObject.SetActive(activate);
            }
        }

        /// <summary>
        /// Same pattern as the in-battle overlay, with a 0.4 s fade, plus a 0.5 s scale tween on
        /// the skull: an elastic grow from 0 to 1 when dying and a quadratic shrink from 1 to 0
        /// otherwise.
        /// </summary>
        private void ActivateDeadState(bool activate, bool animate)
        {
            if (animate)
            {
                _heroDeadOverlayImage.gameObject.SetActive(true);
                // The deck number shows only for a real hero that is not dead, so it also stays
                // hidden for empty slots.
                _heroDeckNumberGameObject.SetActive(_heroId >= 0 && !activate);
                TweenManager.Instance.TryStopColorCurve(_heroDeadOverlayImage);

                float origin = activate ? 0 : _deadStateActivatedAlpha;
                float destiny = activate ? _deadStateActivatedAlpha : 0;

                TweenManager.Instance.NewColorCurveAlpha(_heroDeadOverlayImage,
                                                         origin,
                                                         destiny,
                                                         0.4f,
                                                         TweenManager.Easing.Linear,
                                                         0,
                                                         TweenManager.LoopMode.None,
                                                         100000.0f,
                                                         false,
                                                         !activate);

                // The skull's scale tween is separate from the overlay's color tween, so it has to
                // be stopped on its own.
                TweenManager.Instance.TryStopScaleCurve(_heroDeadSkullImage);

                float origin2 = activate ? 0 : 1.0f;
                float destiny2 = activate ? 1.0f : 0;
                TweenManager.Instance.NewScaleCurve(_heroDeadSkullImage,
                                                    origin2 * Vector3.one,
                                                    destiny2 * Vector3.one,
                                                    0.5f,
                                                    activate ? TweenManager.Easing.EaseOutElastic : TweenManager.Easing.EaseInQuad,
                                                    0,
                                                    TweenManager.LoopMode.None,
                                                    100000.0f,
                                                    false,
                                                    false);
            }
            else
            {
                _heroDeadOverlayImage.gameObject.SetActive(activate);
                _heroDeckNumberGameObject.SetActive(_heroId >= 0 && !activate);
            }
        }

        /// <summary>
        /// Restarts the resize coroutine so that two never run on one slot. With animate false the
        /// duration is 0; because StartCoroutine runs synchronously up to the first yield, the end
        /// size is applied before this call returns.
        /// </summary>
        private void AnimateSkillsToPowerupMode(bool goToPowerupMode, bool animate)
        {
            // If the hero doesn't have a powerup, don't do anything.
            if (_powerupSkillRectTransform == null)
            {
                return;
            }

            if (_animateSkillsToPowerupModeCoroutine != null)
            {
                StopCoroutine(_animateSkillsToPowerupModeCoroutine);
            }

            _animateSkillsToPowerupModeCoroutine =
                StartCoroutine(AnimateSkillsToPowerupModeCoroutine(goToPowerupMode, animate ? _powerupModeAnimationDuration : 0));
        }

        /// <summary>
        /// Interpolates sizeDelta over real frame time. With a 0.5 s duration and 60 fps frames,
        /// t/duration runs 0, 0.033, … up to just under 1, and the final assignment then snaps to
        /// the exact end size. Going into powerup mode runs base → final size; going out runs final
        /// → base.
        /// </summary>
        private IEnumerator AnimateSkillsToPowerupModeCoroutine(bool goToPowerupMode, float duration)
        {
            float t = 0.0f;

            Vector2 iniSizeDelta = goToPowerupMode ? _powerupModeOriginalSize : _powerupModeFinalSize;
            Vector2 endSizeDelta = goToPowerupMode ? _powerupModeFinalSize : _powerupModeOriginalSize;

            while (t < duration)
            {
                Vector4 posCurve = TweenManager.GetPositionCurve(iniSizeDelta,
                                                                 endSizeDelta,
                                                                 t / duration,
                                                                 _powerupModeAnimationEasing);

                // GetPositionCurve returns a Vector4, and assigning it to the Vector2 sizeDelta
                // keeps only x and y.
                _powerupSkillRectTransform.sizeDelta = posCurve;

                t += Time.deltaTime;
                yield return null;
            }

            _powerupSkillRectTransform.sizeDelta = endSizeDelta;
        }


        /// <summary>
        /// heroDead takes priority over tint. With tint set, only Combat skills are reconfigured,
        /// as affecting an ally, and other types are left untouched; with neither flag, every skill
        /// is reset to neutral.
        /// </summary>
        private void SetSkillIcon(SkillIconControl skillIconControl, int skillNum, int skillType, bool tint = false, bool heroDead = false)
        {
            if (heroDead == true)
            {
                skillIconControl.Configure((HeroesManager.SkillType)skillType, skillNum, SkillIconControl.ColorState.NEUTRAL);
            }
            else
            {
                if (tint == true)
                {
                    // Affecting the character is the only case left.
                    if (skillType == (int)HeroesManager.SkillType.Combat)
                    {
                        skillIconControl.Configure((HeroesManager.SkillType)skillType, skillNum, SkillIconControl.ColorState.AFECTTING_ALLY);
                    }
                }
                else
                {
                    skillIconControl.Configure((HeroesManager.SkillType)skillType, skillNum, SkillIconControl.ColorState.NEUTRAL);
                }
            }

        }


        /// <summary>
        /// Casts the hero's rank to the background enum and picks the matching HeroAssetsManager
        /// color; a rank outside the listed cases falls back to white.
        /// </summary>
        private Color GetBackgroundColor()
        {
            switch ((HeroAssetsManager.BackgroundColor)_heroData.Rank)
            {
                case HeroAssetsManager.BackgroundColor.NORMAL:
                    return HeroAssetsManager.Instance.NORMALCOLOR;
                case HeroAssetsManager.BackgroundColor.COMMON:
                    return HeroAssetsManager.Instance.COMMONCOLOR;
                case HeroAssetsManager.BackgroundColor.RARE:
                    return HeroAssetsManager.Instance.RARECOLOR;
                case HeroAssetsManager.BackgroundColor.EPIC:
                    return HeroAssetsManager.Instance.EPICCOLOR;
                case HeroAssetsManager.BackgroundColor.ULTRA:
                    return HeroAssetsManager.Instance.ULTRACOLOR;
                case HeroAssetsManager.BackgroundColor.LEGENDARY:
                    return HeroAssetsManager.Instance.LEGENDARYCOLOR;
            }
            return Color.white;
        }

        /// <summary>
        /// Archetypes A, B and C map to the STR, AGI and DEF sprites; any other archetype yields a
        /// null sprite.
        /// </summary>
        private Sprite GetClassSprite()
        {
            switch (HeroesManager.Instance.GetArquetype((int)_heroData.Type))
            {
                case Fighter.FighterArquetype.A:
                    {
                        return HeroAssetsManager.Instance.STRSPRITE;
                    }
                case Fighter.FighterArquetype.B:
                    {
                        return HeroAssetsManager.Instance.AGISPRITE;
                    }
                case Fighter.FighterArquetype.C:
                    {
                        return HeroAssetsManager.Instance.DEFSPRITE;
                    }
            }
            return null;
        }

        /// <summary>
        /// Plays the click sound even when no callback was given, then invokes the hero callback
        /// from the latest Configure.
        /// </summary>
        void OnHeroClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
            if (_onHeroClickAction != null)
            {
                _onHeroClickAction();
            }
        }

        /// <summary>
        /// Only reached through the powerup slot's button, the single skill button that Configure
        /// subscribes; it plays the same sound as the hero click.
        /// </summary>
        void OnSkillClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
            if (_onSkillClickAction != null)
            {
                _onSkillClickAction();
            }
        }
    }
}
