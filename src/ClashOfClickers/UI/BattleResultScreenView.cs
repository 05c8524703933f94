/*
 * Drives the end-of-battle result screen. Init sets the two result captions, makes the dimmed
 * background and the continue prompt transparent, and hides both the victory and defeat groups.
 * StartVictoryAnimation or StartDefeatAnimation then fades the background in, shows one group and
 * schedules staged scale, rotation, position and alpha curves on the TweenManager singleton, each
 * preceded by a TryStop call for the same graphic and curve kind, then plays a result sound.
 * ShowTapToContinue fades the prompt in on its own, and UpdateHeroesInfo fills up to three hero
 * cards and their skill icons from UserManager and EconomyManager data. Neither animation hides
 * the other group, so Init must run between two animation calls or both groups stay active.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;
using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;
using TaldeNor.Audio;

namespace ClashOfClickers.UI
{
	/// <summary>
	/// The fields are assigned in the Inspector, and a missing reference throws when Init or an
	/// animation first touches it.
	/// </summary>
	public class BattleResultScreenView : ScreenView
	{

		[SerializeField]
		private ControlInput _continueButton;

		[SerializeField]
		private Graphic _background;

		[SerializeField]
		private Graphic _tapToContinueText;



		[Header("Heroes Info")]

		[SerializeField]
		private HeroCardControl[] _heroCardControls;

		[SerializeField]
		private GameObject[] _heroCardControlsParent;

		[SerializeField]
		private GameObject[] _skillsBackgrounds;



		[Header("Victory")]

		[SerializeField]
		private GameObject _victoryElementsGameObject;

		[SerializeField]
		private Graphic _victoryLight;

		[SerializeField]
		private Graphic _victoryTriangleLeft;

		[SerializeField]
		private Graphic _victoryTriangleRight;

		[SerializeField]
		private Graphic _victoryHammerLeft;

		[SerializeField]
		private Graphic _victoryHammerRight;

		[SerializeField]
		private Graphic _victoryFlagLeft;

		[SerializeField]
		private Graphic _victoryFlagRight;

		[SerializeField]
		private Graphic _victoryText;



		[Header("Defeat")]

		[SerializeField]
		private GameObject _defeatElementsGameObject;

		[SerializeField]
		private Graphic _defeatLight;

		[SerializeField]
		private Graphic _defeatShieldBg;

		[SerializeField]
		private Graphic _defeatSkull;

		[SerializeField]
		private Graphic _defeatFlagLeft;

		[SerializeField]
		private Graphic _defeatFlagRight;

		[SerializeField]
		private Graphic _defeatText;

		[SerializeField]
		private Graphic _defeatArrow;


		public ControlInput ContinueButton {
			get { return this._continueButton;}
			set { this._continueButton = value;}
		}



		/// <summary>
		/// _victoryText and _defeatText are typed as Graphic, so the captions are written through
		/// their Text component, which must be on the same GameObject.
		/// </summary>
		public void Init()
		{
			_victoryText.GetComponent<Text>().text = Singleton<TextsInGameData>.Instance.RESULT_VICTORY;
			_defeatText.GetComponent<Text>().text = Singleton<TextsInGameData>.Instance.RESULT_DEFEAT;

			// The background and the prompt start invisible here because their only fade-ins are
			// in StartBaseAnimation and ShowTapToContinue.
			SetGraphicAlphaToZero(_background);
			SetGraphicAlphaToZero(_tapToContinueText);

			_victoryElementsGameObject.SetActive(false);
			_defeatElementsGameObject.SetActive(false);
		}

		public void StartVictoryAnimation()
		{
			StartBaseAnimation();

			_victoryElementsGameObject.SetActive(true);


			// Every animated graphic is set to alpha zero first, so graphics whose fade has a
			// start delay, such as the hammers at 0.3, show nothing at their old alpha before
			// their curve begins.
			SetGraphicAlphaToZero(_victoryLight);
			SetGraphicAlphaToZero(_victoryTriangleLeft);
			SetGraphicAlphaToZero(_victoryTriangleRight);
			SetGraphicAlphaToZero(_victoryHammerLeft);
			SetGraphicAlphaToZero(_victoryHammerRight);
			SetGraphicAlphaToZero(_victoryFlagLeft);
			SetGraphicAlphaToZero(_victoryFlagRight);
			SetGraphicAlphaToZero(_victoryText);


			// VICTORY LIGHT ROTATION
			Singleton<TweenManager>.Instance.TryStopRotationCurve(_victoryLight);
			// The light spins on z from 360 down to 0 over 10 and loops, so it keeps turning after
			// every other curve in this method has finished.
			Singleton<TweenManager>.Instance.NewRotationCurve(
				_victoryLight,
				new Vector3(0, 0, 360),
				new Vector3(0, 0, 0),
				10,
				TweenManager.Easing.Linear,
				0,
				TweenManager.LoopMode.Loop,
				100000
			);

			// VICTORY LIGHT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_victoryLight);
			// The light fades in last, after 0.5, once the triangle has finished its 0.3 fade.
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_victoryLight,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.Linear,
				0.5f,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY TRIANGLE LEFT SCALE
			Singleton<TweenManager>.Instance.TryStopScaleCurve(_victoryTriangleLeft);
			// Only the left triangle grows from zero scale; the right one below gets an alpha fade
			// alone and keeps its scene scale.
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_victoryTriangleLeft,
				new Vector3(0, 0, 0),
				new Vector3(1, 1, 1),
				0.6f,
				TweenManager.Easing.EaseInOutBack,
				0,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY TRIANGLE LEFT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_victoryTriangleLeft);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_victoryTriangleLeft,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseInExpo,
				0,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY TRIANGLE RIGHT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_victoryTriangleRight);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_victoryTriangleRight,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseInExpo,
				0,
				TweenManager.LoopMode.None,
				100000
			);



			// VICTORY HAMMER LEFT ROTATION
			Singleton<TweenManager>.Instance.TryStopRotationCurve(_victoryHammerLeft);
			// Both hammers start at the same 0.3 delay and swing to mirrored angles, -45 here and
			// +45 on the right, so they open outward together.
			Singleton<TweenManager>.Instance.NewRotationCurve(
				_victoryHammerLeft,
				new Vector3(0, 0, 0),
				new Vector3(0, 0, -45),
				0.5f,
				TweenManager.Easing.EaseInOutBack,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY HAMMER RIGHT ROTATION
			Singleton<TweenManager>.Instance.TryStopRotationCurve(_victoryHammerRight);
			Singleton<TweenManager>.Instance.NewRotationCurve(
				_victoryHammerRight,
				new Vector3(0, 0, 0),
				new Vector3(0, 0, 45),
				0.5f,
				TweenManager.Easing.EaseInOutBack,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY HAMMER LEFT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_victoryHammerLeft);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_victoryHammerLeft,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseInExpo,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY HAMMER RIGHT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_victoryHammerRight);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_victoryHammerRight,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseInExpo,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);





			// VICTORY FLAG LEFT SCALE
			Singleton<TweenManager>.Instance.TryStopScaleCurve(_victoryFlagLeft);
			// Only the left flag shrinks from 1.5 to 1; the right flag only fades, with the same
			// timing.
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_victoryFlagLeft,
				new Vector3(1.5f, 1.5f, 1.5f),
				new Vector3(1, 1, 1),
				0.3f,
				TweenManager.Easing.EaseOutQuart,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY FLAG LEFT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_victoryFlagLeft);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_victoryFlagLeft,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseOutCubic,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY FLAG RIGHT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_victoryFlagRight);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_victoryFlagRight,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseOutCubic,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);



			// VICTORY TEXT SCALE
			Singleton<TweenManager>.Instance.TryStopScaleCurve(_victoryText);
			// The text scale curve starts at 0.3 but its fade starts at 0.4, so the first part of
			// the bounce from 2 down to 1 happens while the text is still transparent.
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_victoryText,
				new Vector3(2, 2, 2),
				new Vector3(1, 1, 1),
				0.6f,
				TweenManager.Easing.EaseOutBounce,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// VICTORY TEXT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_victoryText);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_victoryText,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseOutCubic,
				0.4f,
				TweenManager.LoopMode.None,
				100000
			);

			// The sound is played as soon as the curves are scheduled, not when they end.
			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIBattleEndVictory);
		}

		/// <summary>
		/// Uses the same order as the victory sequence: base fade, show the group, zero alphas,
		/// then the curves and the sound.
		/// </summary>
		public void StartDefeatAnimation()
		{
			StartBaseAnimation();

			_defeatElementsGameObject.SetActive(true);


			SetGraphicAlphaToZero(_defeatLight);
			SetGraphicAlphaToZero(_defeatShieldBg);
			SetGraphicAlphaToZero(_defeatSkull);
			SetGraphicAlphaToZero(_defeatFlagLeft);
			SetGraphicAlphaToZero(_defeatFlagRight);
			SetGraphicAlphaToZero(_defeatText);
			SetGraphicAlphaToZero(_defeatArrow);


			// DEFEAT LIGHT ROTATION
			Singleton<TweenManager>.Instance.TryStopRotationCurve(_defeatLight);
			// Same endless 10-second z spin as the victory light.
			Singleton<TweenManager>.Instance.NewRotationCurve(
				_defeatLight,
				new Vector3(0, 0, 360),
				new Vector3(0, 0, 0),
				10,
				TweenManager.Easing.Linear,
				0,
				TweenManager.LoopMode.Loop,
				100000
			);

			// DEFEAT LIGHT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_defeatLight);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_defeatLight,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.Linear,
				0.5f,
				TweenManager.LoopMode.None,
				100000
			);

			// DEFEAT SHIELD BG SCALE
			Singleton<TweenManager>.Instance.TryStopScaleCurve(_defeatShieldBg);
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_defeatShieldBg,
				new Vector3(0, 0, 0),
				new Vector3(1, 1, 1),
				0.6f,
				TweenManager.Easing.EaseInOutBack,
				0,
				TweenManager.LoopMode.None,
				100000
			);

			// DEFEAT SHIELD BG COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_defeatShieldBg);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_defeatShieldBg,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseInExpo,
				0,
				TweenManager.LoopMode.None,
				100000
			);



			// DEFEAT SKULL POSITION
			Singleton<TweenManager>.Instance.TryStopPositionCurve(_defeatSkull);
			// The skull rises from 400 units below its resting point to zero with an elastic ease;
			// its 0.2 fade, shorter than the 0.6 move, makes it visible early in the rise.
			Singleton<TweenManager>.Instance.NewPositionCurve(
				_defeatSkull,
				new Vector3(0, -400, 0),
				new Vector3(0, 0, 0),
				0.6f,
				TweenManager.Easing.EaseOutElastic,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// DEFEAT SKULL COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_defeatSkull);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_defeatSkull,
				0.0f,
				1.0f,
				0.2f,
				TweenManager.Easing.EaseInExpo,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);



			// DEFEAT FLAG LEFT SCALE
			Singleton<TweenManager>.Instance.TryStopScaleCurve(_defeatFlagLeft);
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_defeatFlagLeft,
				new Vector3(1.5f, 1.5f, 1.5f),
				new Vector3(1, 1, 1),
				0.3f,
				TweenManager.Easing.EaseOutQuart,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// DEFEAT FLAG LEFT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_defeatFlagLeft);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_defeatFlagLeft,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseOutCubic,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// DEFEAT FLAG RIGHT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_defeatFlagRight);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_defeatFlagRight,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseOutCubic,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);



			// DEFEAT TEXT SCALE
			Singleton<TweenManager>.Instance.TryStopScaleCurve(_defeatText);
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_defeatText,
				new Vector3(2, 2, 2),
				new Vector3(1, 1, 1),
				0.6f,
				TweenManager.Easing.EaseOutBounce,
				0.3f,
				TweenManager.LoopMode.None,
				100000
			);

			// DEFEAT TEXT COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_defeatText);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_defeatText,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.EaseOutCubic,
				0.4f,
				TweenManager.LoopMode.None,
				100000
			);


			// DEFEAT ARROW COLOR
			Singleton<TweenManager>.Instance.TryStopColorCurve(_defeatArrow);
			// The arrow's fade and its turn from -90 to -53 degrees both start at 0.4, so it
			// appears while turning.
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_defeatArrow,
				0.0f,
				1.0f,
				0.2f,
				TweenManager.Easing.EaseInExpo,
				0.4f,
				TweenManager.LoopMode.None,
				100000
			);

			// DEFEAT ARROW ROTATION
			Singleton<TweenManager>.Instance.TryStopRotationCurve(_defeatArrow);
			Singleton<TweenManager>.Instance.NewRotationCurve(
				_defeatArrow,
				new Vector3(0, 0, -90),
				new Vector3(0, 0, -53),
				0.3f,
				TweenManager.Easing.EaseInOutBack,
				0.4f,
				TweenManager.LoopMode.None,
				100000
			);

			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIBattleEndDefeat);
		}

		/// <summary>
		/// Nothing here calls this; the owning code chooses when to show the prompt, which Init had
		/// made transparent.
		/// </summary>
		public void ShowTapToContinue()
		{
			Singleton<TweenManager>.Instance.TryStopColorCurve(_tapToContinueText);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_tapToContinueText,
				0.0f,
				1.0f,
				0.3f,
				TweenManager.Easing.Linear,
				0.0f,
				TweenManager.LoopMode.None,
				100000
			);
		}

		/// <summary>
		/// Exactly three deck slots are read, so IdsDeckPlayerHeroes must hold at least three ids;
		/// a negative id marks an empty slot and hides that card.
		/// </summary>
		public void UpdateHeroesInfo()
		{
			for (int i = 0; i < 3; i++) {

				int heroId = Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[i];
				if (heroId >= 0) {

					// SET LIFE & TYPE INFO
					HeroData heroData = Singleton<UserManager>.Instance.GetAllyHeroDataById(heroId);
					// The hero's Type, cast to int, selects the economy hero entry that supplies
					// the three skill values and skill types shown below.
					DocHero documentHero = Singleton<EconomyManager>.Instance.GetHeroes((int)heroData.Type);

					_heroCardControlsParent[i].SetActive(true);
					// ShowLifeBar is set before ChangeHeroConfiguration so the card is configured
					// with its life bar enabled.
					_heroCardControls[i].ShowLifeBar = true;
					_heroCardControls[i].ChangeHeroConfiguration(heroId);

					// SET SKILLS INFO
					SkillIconControl[] skillIcons = _skillsBackgrounds[i].GetComponentsInChildren<SkillIconControl>();

					// The dead flag is the inverse of IsAlive and only changes the colour of
					// type-zero skills.
					SetSkillIcon(skillIcons[0], documentHero.Skill1, documentHero.Skill1Type, !heroData.IsAlive);
					SetSkillIcon(skillIcons[1], documentHero.Skill2, documentHero.Skill2Type, !heroData.IsAlive);
					SetSkillIcon(skillIcons[2], documentHero.Skill3, documentHero.Skill3Type, !heroData.IsAlive);
				}
				else {
					_heroCardControlsParent[i].SetActive(false);
				}
			}
		}

		// PRIVATE --------------------------------------------------------------------------------------

		private void StartBaseAnimation()
		{
			Singleton<TweenManager>.Instance.TryStopColorCurve(_background);
			Singleton<TweenManager>.Instance.NewColorCurveAlpha(
				_background,
				0.0f,
				0.8f,
				0.2f,
				TweenManager.Easing.Linear,
				0.0f,
				TweenManager.LoopMode.None,
				100000
			);
		}

		/// <summary>
		/// Color is a struct, so the alpha is changed on a copy that is then written back; the red,
		/// green and blue values are kept.
		/// </summary>
		private void SetGraphicAlphaToZero(Graphic graphic)
		{
			Color color = graphic.color;
			color.a = 0;
			graphic.color = color;
		}

		/// <summary>
		/// Chooses the icon colour: any nonzero skill type is always NEUTRAL. For type 0, a living
		/// hero gets AFECTTING_ALLY and a dead one gets NEUTRAL. For example, type 2 on a live hero
		/// gives NEUTRAL, while type 0 on a live hero gives AFECTTING_ALLY.
		/// </summary>
		private void SetSkillIcon(SkillIconControl skillIconControl, int skillNum, int skillType, bool heroDead = false)
		{
			if (skillType != 0) {
				skillIconControl.Configure((HeroesManager.SkillType)skillType, skillNum, SkillIconControl.ColorState.NEUTRAL);
			}
			else {
				if (heroDead)
					skillIconControl.Configure((HeroesManager.SkillType)skillType, skillNum, SkillIconControl.ColorState.NEUTRAL);
				else
					skillIconControl.Configure((HeroesManager.SkillType)skillType, skillNum, SkillIconControl.ColorState.AFECTTING_ALLY);
			}
		}

	}

}
