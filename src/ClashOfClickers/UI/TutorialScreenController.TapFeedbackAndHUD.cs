/*
 * Runs the tutorial's tap hints, slows or pauses the first battle when the player goes idle, and
 * sets which builder HUD buttons are allowed and shown. TapFeedbackUpdate runs once per frame
 * while its tutorial runs. It hides the hand pointer and hint text on any tap or when its
 * condition fails, then shows them again after tapWait idle seconds. FirstBattleUpdate,
 * InputClickScreenMaskHandler and UpdateTimeScale share targetTimeScale, which Time.timeScale is
 * eased toward each frame. StartFirstBattleUpdate and EndFirstBattleUpdate should be called in
 * pairs, because the first subscribes the mask click handler and the second removes it and
 * restores normal speed.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeNor.UI;
using TaldeNor;
using TaldeNor.DesignPatterns;

using ClashOfClickers.Managers;
using static ClashOfClickers.Documents.User;
using System;
using System.Collections.Generic;

using System.Collections;

namespace ClashOfClickers.UI
{
	public partial class TutorialScreenController : ScreenController
	{
		#region Properties

		private static bool _runningFreeTutorial = false;

		/// <summary>
		/// Gate for TapFeedbackUpdate: while it returns false, the feedback stays hidden and the
		/// idle timer keeps restarting.
		/// </summary>
		public delegate bool ConditionCallback();

		#endregion


		#region Base Methods
		#endregion


		#region Private Methods

		private IEnumerator TapFeedbackUpdate(TutorialTimeline tutorial, ConditionCallback condition, float tapWait, string notTappingText, float textOffset, float handOffset, float handAngle, bool isSmallInfoText = false)
		{
			// tapT is the time of the last reset. showing starts true, so the first reset runs the
			// hide branch once.
			float tapT = Time.time;
			bool showing = true;
			CocInt resources = Singleton<UserManager>.Instance.Resource1;
			int strength = Singleton<UserManager>.Instance.Strength;
			// Read only when the free prestige tutorial points the hand at the skill tree's buy
			// input.
			BuilderSkillTreeScreenView skillTreeView = BuilderSkillTreeScreenController.ScreenController.View as BuilderSkillTreeScreenView;
			while ( Singleton<TutorialManager>.Instance.IsTutorialRunning( tutorial ) )
			{
				// Set by any tap or swipe this frame, or by a failed condition. Either one hides
				// the feedback and restarts the idle wait.
				bool resetFeedback = false;

				// input
				if ( Singleton<InputManager>.Instance.GetLastFrameTaps(addSwipeToTaps:true) > 0 || !condition() )
					resetFeedback = true;

				if ( resetFeedback )
				{
					// Restarted on every reset frame, so the wait is measured from the last tap,
					// not the first one.
					tapT = Time.time;

					// The showing flag makes the hide work run once for each time the feedback was
					// shown, not on every tapping frame.
					if ( showing )
					{
						showing = false;

			     		_tutorialScreenView.DisablePointer();

			     		if(Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.TAP_SWIPE_ORB_1 ||
			     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.TAP_SWIPE_ORB_2 ||
			     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.TAP_SWIPE_ORB_3 ||
			     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.TAP_SWIPE_ORB_4 ||
			     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_1 ||
			     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_2 ||
			     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_3 ||
			     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_4)
			     		{
			     			_tutorialScreenView.DesactiveMessageTutorial();
			     		}

			     		// The free prestige and both totem tutorials never show hint text; they
			     		// only use the pointer.
			     		if(tutorial != _tutorialFreePrestige && tutorial != _tutorialWinFirstBattleTotem && tutorial != _tutorialNormalBattleTotem)
			     		{

				     		if(Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_1 ||
				     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_2 ||
				     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_3 ||
				     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_4)
				     		{
				     			if(isSmallInfoText)
				     				_tutorialScreenView.ActivateSmallInfoText(Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP_AND_HOLD, textOffset);
				     			else
									_tutorialScreenView.ActivateBigInfoText(Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP_AND_HOLD, textOffset);
				     		}
				     		else
				     		{
				     			if(isSmallInfoText)
				     				_tutorialScreenView.ActivateSmallInfoText(Singleton<TextsInGameData>.Instance.TUTORIAL_REINFORCEMENT, textOffset);
				     			else
									_tutorialScreenView.ActivateBigInfoText(Singleton<TextsInGameData>.Instance.TUTORIAL_REINFORCEMENT, textOffset);
				     		}	
			     		}
					}	
				}
				else
				{
					// Example: with tapWait 3 and a last tap at t=10, the first frame after t=13
					// where condition() is true shows the hint and pointer again.
					if ( Time.time - tapT > tapWait && !showing && condition() )
					{
						showing = true;

						if(tutorial != _tutorialFreePrestige && tutorial != _tutorialWinFirstBattleTotem && tutorial != _tutorialNormalBattleTotem)
			     		{
							if(isSmallInfoText)
								_tutorialScreenView.ActivateSmallInfoText(notTappingText, textOffset);
							else
								_tutorialScreenView.ActivateBigInfoText(notTappingText, textOffset);
						}
						
						// Choose where the hand points: the tracked building for recruit states,
						// the skill tree buy button for free prestige, and otherwise the view's
						// default tap target.
						if(Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_1 ||
				     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_2 ||
				     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_3 ||
				     			Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_4)
						{
							 _tutorialScreenView.PointGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>(), handOffset, handAngle);
						}
			     		else if (tutorial == _tutorialFreePrestige)
						{
							_tutorialScreenView.PointControlInputAndFollow(skillTreeView.BuySkillControlInput, handOffset, handAngle);
						}
						else
						{
							_tutorialScreenView.PointControlInputAndFollow(_tutorialScreenView.TapHandPointTo, handOffset, handAngle);
						}
						// Counts how many times the idle feedback has reappeared.
						_tapFeedbackTimesCounter++;
					}
				}

				// TutorialSkipNoUnits
				if ( Singleton<GameBattleManager>.Instance.State == GameBattleManager.GameBattleState.Playing && Singleton<GameBattleManager>.Instance.AllyOutOfUnits )
				{
					_tutorialScreenView.DeactivateBigInfoText();
				}

				// Yielding 0 resumes the loop on the next frame.
				yield return 0;
			}
		}

		public delegate void FirstCheckFreeTutorialCallback(System.Object sender, System.EventArgs e);


		/// <summary>
		/// Stops any earlier run first, so only one FirstBattleUpdate loop drives the time scale.
		/// </summary>
		private void StartFirstBattleUpdate()
		{
			if ( _firstBattleUpdateCoroutine != null )
				StopCoroutine(_firstBattleUpdateCoroutine);

			_firstBattleUpdateCoroutine = StartCoroutine(FirstBattleUpdate());
			_tutorialScreenView.ScreenMask.OnInputClickEvent += InputClickScreenMaskHandler;
		}

		private void EndFirstBattleUpdate()
		{
			if ( _firstBattleUpdateCoroutine != null )
			{
				StopCoroutine(_firstBattleUpdateCoroutine);
				_firstBattleUpdateCoroutine = null;
			}

			// Removing the handler and the mask, then resetting timeScale to 1, keeps the game
			// from being left paused or slowed after the tutorial.
			_tutorialScreenView.ScreenMask.OnInputClickEvent -= InputClickScreenMaskHandler;
			_tutorialScreenView.DisableScreenInputMask();
			Time.timeScale = 1f;
		}

		private IEnumerator FirstBattleUpdate()
		{
			float tapT = Time.time;

			while ( Singleton<TutorialManager>.Instance.IsTutorialRunning(_tutorialWinFirstBattle) )
			{
				// A left click or a held A, S, D or F key counts as activity but does not resume
				// the game here. Only a touch or a mask click does that.
				if ( Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.F) )
					tapT = Time.time;

				if(Input.touchCount > 0)
				{
					Touch touch = Input.GetTouch(0);

					switch(touch.phase)
					{
						// A new touch resumes at once at full speed, with no easing, and removes
						// the mask.
						case TouchPhase.Began:
						{
							tapT = Time.time;
							Time.timeScale = 1f;
							targetTimeScale = 1f;

							_tutorialScreenView.DisableScreenInputMask();

							break;
						}
					}
				}

				// pause battle
				if ( Time.time - tapT > Singleton<TutorialData>.Instance.FirstBattleNoTapStop && 
					!_tutorialScreenView.IsScreenMaskActive() &&
					Singleton<GameBattleManager>.Instance.State == GameBattleManager.GameBattleState.Playing &&
					!Singleton<GameBattleManager>.Instance.AllyOutOfUnits
					)
				{
					_tutorialScreenView.ActivateScreenInputMask();
					// The mask goes up at once, but the slowdown is gradual: UpdateTimeScale
					// lowers timeScale step by step toward 0.
					targetTimeScale = 0f;
				}
					
				UpdateTimeScale();

				yield return 0;
			}
		}

		private void InputClickScreenMaskHandler (IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			// A mask click restarts the game at half speed, and UpdateTimeScale then eases it back
			// up to 1.
			Time.timeScale = 0.5f;
			targetTimeScale = 1f;
			_tutorialScreenView.DisableScreenInputMask();
		}

		/// <summary>
		/// Moves Time.timeScale one targetTimeScaleDelta step toward targetTimeScale per call, and
		/// clamps it so it never overshoots. Example: at 0.5 with target 1 and delta 0.2, it goes
		/// 0.7, then 0.9, then 1, since 0.9+0.2 ≥ 1.
		/// </summary>
		private void UpdateTimeScale()
		{
			if ( Time.timeScale < targetTimeScale )
			{
				if(Time.timeScale + targetTimeScaleDelta >= targetTimeScale)
					Time.timeScale = targetTimeScale;
				else
					Time.timeScale += targetTimeScaleDelta;
			}
			else if ( Time.timeScale > targetTimeScale )
			{
				if(Time.timeScale - targetTimeScaleDelta <= targetTimeScale)
					Time.timeScale = targetTimeScale;
				else
					Time.timeScale -= targetTimeScaleDelta;
			}
		}

		private void ConfigAllowButtons(bool allowPrestige, bool allowUpgrades, bool allowShip, bool allowHeroes, bool showShop, bool showFight, bool showDownBar)
		{
			// Array order matters: index 5 is showFight and index 6 is showDownBar. The HUD
			// methods below read those same indices from UserManager.AllowBuilderMenu.
			Singleton<GameBuilderManager>.Instance.AllowBuilderMenu(new bool[]
			{
				allowPrestige,
				allowUpgrades,
				allowShip,
				allowHeroes,
				showShop,
				showFight,
				showDownBar
			}, true);
		}

		private void ConfigHUDButtonsVisibility()
		{
			BuilderHUDScreenController builderHUDController = BuilderHUDScreenController.ScreenController;
			// Applies the stored permissions directly, with no animation.
			builderHUDController.ActivateFightButton(Singleton<UserManager>.Instance.AllowBuilderMenu[5]);
			BuilderHUDMenuScreenController builderHUDMenuController = BuilderHUDMenuScreenController.ScreenController;
			builderHUDMenuController.ShowButtons(Singleton<UserManager>.Instance.AllowBuilderMenu[6], false, 0);
		}

		private void ShowHUDButtons(bool show, bool animate)
		{
			BuilderHUDScreenController builderHUDController = BuilderHUDScreenController.ScreenController;
			BuilderHUDMenuScreenController builderHUDMenuController = BuilderHUDMenuScreenController.ScreenController;

			// Only buttons whose permission flag is set are touched. animate chooses the animated
			// Show calls over direct activation.
			if(animate)
			{
				if(Singleton<UserManager>.Instance.AllowBuilderMenu[5])
					builderHUDController.ShowFightButton(show,0);
				if(Singleton<UserManager>.Instance.AllowBuilderMenu[6])
					builderHUDMenuController.ShowButtons(show, true, 0);
			}
			else
			{
				if(Singleton<UserManager>.Instance.AllowBuilderMenu[5])
					builderHUDController.ActivateFightButton(show);
				if(Singleton<UserManager>.Instance.AllowBuilderMenu[6])
					builderHUDMenuController.ShowButtons(show, false, 0);
			}
		}

		#endregion


		#region Public Methods
		#endregion


		#region Event Handlers
		#endregion
	}
}
