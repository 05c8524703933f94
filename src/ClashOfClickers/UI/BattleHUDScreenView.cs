/*
 * Holds the battle HUD's serialized widgets and animates them through TweenManager and
 * AudioManager. Init must run first: it sets both unit counters to "0", hides the warning overlay,
 * tap-to-fight panel, power-up label and heroes bar, parks the top bar 400 units up, fills three
 * labels from TextsInGameData and switches off every enemy-skill icon through ModifyEnemySkills.
 * Each animation method stops any running tween on its target before starting a new one, so quick
 * repeated calls replace each other instead of overlapping. Other code reads and writes the
 * counters, clock widgets and spawn anchors through the public properties.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using TaldeNor.Audio;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
    public class BattleHUDScreenView : ScreenView
    {
        [SerializeField] private Text _playerUnits;
        [SerializeField] private Text _enemyUnits;

        [SerializeField] private Text _playerPower;
        [SerializeField] private Text _enemyPower;
        /// <summary>
        /// Not serialized; Init copies it from the player units label's colour, so it holds a
        /// meaningful value only after Init has run.
        /// </summary>
        private Color _playerPowerColor;

        [SerializeField] private Text _clockTextProgress;
        [SerializeField] private Image _clockImageProgress;

        [SerializeField] private CanvasGroup _warningScreenCanvasGroup;

        [SerializeField] private Graphic _topBarGraphic;

        [SerializeField] private CanvasGroup _tapToFightCanvasGroup;
        [SerializeField] private Text _beginBattleLabel;
        [SerializeField] private Text _beginBattleTapLabel;  //TAP TO SWIPE
        [SerializeField] private Text _powerUpTapLabel;

        [SerializeField] private RectTransform _shipPos;


        [SerializeField] private RectTransform[] _comboHitos;
        [SerializeField] private RectTransform _outOfUnitSpawnPoint;
        [SerializeField] private RectTransform[] _resurrectionBuddiesSpawnPoint;
        [SerializeField] private RectTransform _resurrectionBuddiesFinalPoint;

        [Header("Heroes Bar")]
        [SerializeField] private Graphic _battleHeroesBarGraphic;
        [SerializeField] private BattleHeroDeckButton _battleHeroDeckButton1;
        [SerializeField] private BattleHeroDeckButton _battleHeroDeckButton2;
        [SerializeField] private BattleHeroDeckButton _battleHeroDeckButton3;

        [Header("Enemy Skills")]
        [SerializeField] private SkillIconControl[] _enemySkillsAffectingPlayerImages;
        [SerializeField] private SkillIconControl[] _enemySkillsAffectingEnemyImages;


        /// <summary>
        /// Serializable so a HeroCardControl reference can be assigned in the Inspector as a list
        /// element.
        /// </summary>
        [System.Serializable]
        public class HeroBattleIcon
        {
            public HeroCardControl HeroCard;
        }

        public Text PlayerUnits { get => _playerUnits; set => _playerUnits = value; }
        public Text EnemyUnits { get => _enemyUnits; set => _enemyUnits = value; }
        public Text PlayerPower { get => _playerPower; set => _playerPower = value; }
        public Text EnemyPower { get => _enemyPower; set => _enemyPower = value; }
        public Color PlayerPowerColor { get => _playerPowerColor; set => _playerPowerColor = value; }
        public Text ClockTextProgress { get => _clockTextProgress; set => _clockTextProgress = value; }
        public Image ClockImageProgress { get => _clockImageProgress; set => _clockImageProgress = value; }
        /// <summary>
        /// The anchored position is a Vector2, so the returned Vector3 always has z equal to 0.
        /// </summary>
        public Vector3 ShipPos { get => _shipPos.anchoredPosition; }
        public RectTransform[] ComboHitos { get => _comboHitos; set => _comboHitos = value; }
        public RectTransform OutOfUnitSpawnPoint { get => _outOfUnitSpawnPoint; }
        public RectTransform[] ResurrectionBuddiesSpawnPoint { get => _resurrectionBuddiesSpawnPoint; }
        public RectTransform ResurrectionBuddiesFinalPoint { get => _resurrectionBuddiesFinalPoint; }
        public Text PowerUpTapLabel { get => _powerUpTapLabel; }


        public BattleHeroDeckButton BattleHeroDeckButton1 => _battleHeroDeckButton1;
        public BattleHeroDeckButton BattleHeroDeckButton2 => _battleHeroDeckButton2;
        public BattleHeroDeckButton BattleHeroDeckButton3 => _battleHeroDeckButton3;


        public void Init()
        {
            _playerUnits.text = "0";
            _playerPowerColor = _playerUnits.color;
            _enemyUnits.text = "0";

            _warningScreenCanvasGroup.alpha = 0f;
            _tapToFightCanvasGroup.gameObject.SetActive(false);

            // Start the top bar 400 units above its resting y of 0; AnimateComboBar slides it
            // between exactly these two positions.
            _topBarGraphic.rectTransform.anchoredPosition = new Vector3(0, 400, 0);

            _beginBattleLabel.text = TextsInGameData.Instance.BATTLE_BEGIN;
            _beginBattleTapLabel.text = TextsInGameData.Instance.BATTLE_BEGIN_TAPSWIPE;
            _powerUpTapLabel.text = TextsInGameData.Instance.BATTLE_USE_POWERUP;
            _powerUpTapLabel.gameObject.SetActive(false);

            // Without animation this only deactivates the bar's GameObject, so no tween is started
            // during Init.
            ShowHeroesBar(false, false);

            // With activate false, each icon is only deactivated; Configure is skipped, so the
            // skill type and index defaults never matter here.
            for (int i = 0; i < _enemySkillsAffectingPlayerImages.Length; i++)
            {
                ModifyEnemySkills(true, i, false);
            }

            for (int i = 0; i < _enemySkillsAffectingEnemyImages.Length; i++)
            {
                ModifyEnemySkills(false, i, false);
            }
        }

        /// <summary>
        /// Both branches give the tween fixed start and end alphas over 0.2 s, so a call made
        /// mid-fade restarts from 0 or 1 rather than from the current alpha.
        /// </summary>
        public void ShowWarningScreen(bool show)
        {
            if (show)
            {
                TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_warningScreenCanvasGroup);
                TweenManager.Instance.NewCanvasGroupAlphaCurve(_warningScreenCanvasGroup, 0f, 1f, 0.2f);
            }
            else
            {
                TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_warningScreenCanvasGroup);
                TweenManager.Instance.NewCanvasGroupAlphaCurve(_warningScreenCanvasGroup, 1f, 0f, 0.2f);
            }
        }

        public void AnimateAttackText(bool activate, Action onAnimationFinished = null)
        {
            // The panel is activated in both directions so the fade-out is visible; this method
            // does not deactivate it afterwards, so after hiding it stays active at alpha 0.
            _tapToFightCanvasGroup.gameObject.SetActive(true);
            if (activate)
            {
                TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_tapToFightCanvasGroup);
                // onAnimationFinished is handed to the tween, letting the caller chain its next
                // step after the 0.5 s fade-in.
                TweenManager.Instance.NewCanvasGroupAlphaCurve(_tapToFightCanvasGroup, 0f, 1f, 0.5f, TweenManager.Easing.EaseOutCubic, 0, TweenManager.LoopMode.None, 100000, false, false, onAnimationFinished);

                AudioManager.Instance.PlayAudio(Sounds.AudioUITapElectric, true, 1, 0);
            }
            else
            {
                TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_tapToFightCanvasGroup);
                TweenManager.Instance.NewCanvasGroupAlphaCurve(_tapToFightCanvasGroup, 1f, 0, 0.2f, TweenManager.Easing.EaseOutCubic, 0, TweenManager.LoopMode.None, 100000, false, false, onAnimationFinished);

                // The tap sound fades to volume 0 over 0.2 s, the same duration as the panel's
                // fade-out.
                AudioManager.Instance.StartFade(Sounds.AudioUITapElectric, 0, 0.2f, true);
            }
        }

        /// <summary>
        /// Shows by sliding the top bar from y 400 to 0 with ease-out and hides by sliding it back
        /// with ease-in, both over 0.6 s; the combo bar sound plays only when showing.
        /// </summary>
        public void AnimateComboBar(bool activate, Action onAnimationFinished = null)
        {
            if (activate)
            {
                TweenManager.Instance.TryStopPositionCurve(_topBarGraphic);
                TweenManager.Instance.NewPositionCurve(_topBarGraphic, new Vector3(0, 400, 0), new Vector3(0, 0, 0), 0.6f, TweenManager.Easing.EaseOutCubic);

                AudioManager.Instance.PlayAudio(Sounds.AudioUIBattleComboBar, false, 1, 0);
            }
            else
            {
                TweenManager.Instance.TryStopPositionCurve(_topBarGraphic);
                TweenManager.Instance.NewPositionCurve(_topBarGraphic, new Vector3(0, 0f, 0), new Vector3(0, 400, 0), 0.6f, TweenManager.Easing.EaseInCubic);
            }
        }

        public void ShowHeroesBar(bool show, bool animate)
        {
            if (animate)
            {
                // Only y changes and x is kept: showing goes from -600 to 0, hiding from 0 to
                // -600, over 0.3 s. The bar is left active even when hidden this way, sitting
                // off-screen at -600.
                Vector2 startPos = _battleHeroesBarGraphic.rectTransform.anchoredPosition;
                Vector2 finalPos = _battleHeroesBarGraphic.rectTransform.anchoredPosition;
                startPos.y = show ? -600 : 0;
                finalPos.y = show ? 0 : -600;
                _battleHeroesBarGraphic.gameObject.SetActive(true);
                TweenManager.Instance.TryStopPositionCurve(_battleHeroesBarGraphic);
                TweenManager.Instance.NewPositionCurve(_battleHeroesBarGraphic, startPos, finalPos, 0.3f, TweenManager.Easing.EaseOutCubic);
            }
            else
            {
                _battleHeroesBarGraphic.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// affectPlayer selects which icon array is used, and index must be within that array's
        /// length. When activating, player-side icons are configured with AFFECTING_ENEMY and the
        /// other side with AFECTTING_ALLY.
        /// </summary>
        public void ModifyEnemySkills(bool affectPlayer, int index, bool activate, HeroesManager.SkillType skillType = HeroesManager.SkillType.Passive, int skillIndex = 0)
        {
            if (affectPlayer)
            {
                _enemySkillsAffectingPlayerImages[index].gameObject.SetActive(activate);
                if (activate)
                {
                    _enemySkillsAffectingPlayerImages[index].Configure(skillType, skillIndex, SkillIconControl.ColorState.AFFECTING_ENEMY);
                }
            }
            else
            {
                _enemySkillsAffectingEnemyImages[index].gameObject.SetActive(activate);
                if (activate)
                {
                    _enemySkillsAffectingEnemyImages[index].Configure(skillType, skillIndex, SkillIconControl.ColorState.AFECTTING_ALLY);
                }
            }
        }

    }
}
