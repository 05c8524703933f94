/*
 * Builds and starts two guided tutorial sequences: one where the player collects orbs, and one
 * where the player recruits units from a building. Each method creates a TutorialTimeline named
 * after the given TutorialState, appends steps in sequence and hands the timeline to
 * TutorialManager.StartTutorial. The execute steps control which HUD buttons and buildings are
 * usable, drive the pointer, mask and tap feedback on _tutorialScreenView, and send numbered
 * analytics events. A custom-event step sits between each setup step and its completion steps. The
 * fields _orbsRecollected, _buildingPointingAt and _tapFeedbackTimesCounter are shared with other
 * parts of this partial class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.Utils;
using ClashOfClickers.Managers;
using ClashOfClickers.Documents;
using PluginsTemplate.Managers;
using TutorialState = ClashOfClickers.Documents.User.TutorialState;

namespace ClashOfClickers.UI
{
	public partial class TutorialScreenController : ScreenController
	{
		/// <summary>
		/// Builds the orb-collection timeline for one of the TAP_SWIPE_ORB stages and starts it;
		/// targetOrbsRecollected appears only in the progress text and in analytics labels.
		/// </summary>
		public void RunTutorialTapSwipeOrb(TutorialState tapSwipeOrbState, int targetOrbsRecollected)
		{
			// Resets the shared counter so each run starts from zero, and the progress label set
			// in a later step reads "0/target".
			_orbsRecollected = 0;
			_tutorialTapSwipeOrb = new TutorialTimeline(tapSwipeOrbState.ToString());

			//ADD THE STEPS TO THE TUTORIAL
			_tutorialTapSwipeOrb.AddTutorialStep(new TutorialStepExecute(delegate (System.Object customData) 
			{
				// Access widens stage by stage: ORB_1 blocks all seven buttons and all three
				// buildings, ORB_2 opens some buttons and building A, and every other state, ORB_3
				// and ORB_4 included, opens more buttons and all three buildings.
				if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_1)
				{
					ConfigAllowButtons(false, false, false, false, false, false, false);
					Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {false, false, false}, true);
				}
				else if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_2)
				{
					ConfigAllowButtons(false, true, false, false, false, true, true);
					Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {true, false, false}, true);
				}
				else
				{
					ConfigAllowButtons(false, true, true, false, true, true, true);
					Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {true, true, true}, true);
				}

				// Runs after ConfigAllowButtons in every branch, so visibility is computed from
				// the flags just set.
				ConfigHUDButtonsVisibility();
				ShowHUDButtons(false, true);
			}));

			// The second step immediately sets all three building flags off again, passing false
			// as the trailing argument where the first step passed true.
			_tutorialTapSwipeOrb.AddTutorialStep(new TutorialStepExecute(delegate (System.Object customData) 
			{
				Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {false, false, false}, false);
			}));

			// Only the first orb stage waits for screen input to show the opening context message,
			// the big tap prompt and the input mask.
			if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_1)
			{
				// The first delegate sets up the prompt and mask, sends the tutorial "01" Start
				// event and restarts the FPS calculation that later events append through
				// GetAnalyticsFPSString.
				_tutorialTapSwipeOrb.AddTutorialStep(new TutorialStepWaitControlInput(_tutorialScreenView.ScreenMask, delegate (ControlInput controlInput, string pointerID, System.Object customData) 
				{
					_tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_1, _tutorialScreenView.PosContextMsg_1);
					_tutorialScreenView.ActivateBigInfoText(Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, _tutorialScreenView.PosBigInfo_1);
					_tutorialScreenView.ActivateScreenInputMask();

					Singleton<AnalyticsManager>.Instance.SendEventTutorial("01", "Start");
					AnalyticsManager.RestartFPSCalculation();
				}, null, delegate (ControlInput controlInput, string pointerID, System.Object customData) 
				{
					// The last delegate removes the big prompt and the input mask and replaces the
					// first context message with the second.
					_tutorialScreenView.DeactivateBigInfoText();
					_tutorialScreenView.DisableScreenInputMask();
					_tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_2, _tutorialScreenView.PosContextMsg_2);
				}));
			}

			_tutorialTapSwipeOrb.AddTutorialStep(new TutorialStepExecute(delegate (System.Object customData) 
			{
				BuilderScreenController.ScreenController.ActivateTempleMask();
				_tutorialScreenView.PointControlInputAndFollow(_tutorialScreenView.TapHandPointTo, _tutorialScreenView.PointerRadius_01, _tutorialScreenView.PointerAngle_01);
				// Tap feedback is tied to this timeline, uses a condition that always returns true
				// and a 1.0f value, and shares pointer radius and angle 01 with the pointer call
				// above.
				StartTapFeedback(_tutorialTapSwipeOrb, delegate() { return true; }, 1.0f, Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_COLLECT, _tutorialScreenView.PosFeedbackInfo_1, _tutorialScreenView.PointerRadius_01, _tutorialScreenView.PointerAngle_01, true);

				_tutorialScreenView.OrbRecollectionName.text = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_1;
				_tutorialScreenView.AnimationShowStep(_tutorialScreenView.OrbRecollectionContainer.GetComponent<Graphic>(), null, _tutorialScreenView.OrbRecollectionCheck);

				// For example, a target of 10 shows "0/10" at this point, because the counter was
				// reset when the method began.
				_tutorialScreenView.OrbRecollectionText.text = _orbsRecollected.ToString() + "/" + targetOrbsRecollected.ToString();

				// Each stage sends its own event number (02, 21, 38, 53) with the target in the
				// label, for example "Collect_Orbs_10" plus the FPS string; any other state sends
				// nothing.
				if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_1)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("02", "Collect_Orbs_" + targetOrbsRecollected.ToString() + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_2)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("21", "Collect_Orbs_" + targetOrbsRecollected.ToString() + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_3)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("38", "Collect_Orbs_" + targetOrbsRecollected.ToString() + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_4)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("53", "Collect_Orbs_" + targetOrbsRecollected.ToString() + AnalyticsManager.GetAnalyticsFPSString(true));
				}
			}));

			// Placed after the setup step and before the completion step, so the completion
			// analytics and the HUD restore come only after this step.
			_tutorialTapSwipeOrb.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventCollectOrbs));

			// Completion events 03, 22, 39 and 54 match the start events of the same stage.
			_tutorialTapSwipeOrb.AddTutorialStep(new TutorialStepExecute(delegate (System.Object customData) 
			{
				if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_1)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("03", "OrbsCollected" + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_2)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("22", "OrbsCollected" + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_3)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("39", "OrbsCollected" + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (tapSwipeOrbState == TutorialState.TAP_SWIPE_ORB_4)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("54", "OrbsCollected" + AnalyticsManager.GetAnalyticsFPSString(true));
				}

				// Shows the HUD buttons with the first argument true, where the setup step passed
				// false.
				ShowHUDButtons(true, true);
			}));

			// Everything above only builds the timeline; nothing runs until the manager starts it
			// here.
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialTapSwipeOrb);
		}

		/// <summary>
		/// Builds the unit-recruitment timeline for one of the RECRUIT_UNITS stages and starts it;
		/// the building it points at depends on the stage and, after the first stage, on
		/// GetBestUnit.
		/// </summary>
		public void RunTutorialRecruitUnits(TutorialState recruitUnitsState)
		{
			// The as cast gives null if the view is not a BuilderHUDScreenView; the delegates
			// below capture this local and use it when they run.
			BuilderHUDScreenView builderHUDScreenView = BuilderHUDScreenController.ScreenController.View as BuilderHUDScreenView;
			_tutorialRecruitUnits = new TutorialTimeline(recruitUnitsState.ToString());

			//ADD THE STEPS TO THE TUTORIAL
			_tutorialRecruitUnits.AddTutorialStep(new TutorialStepExecute(delegate (System.Object customData) 
			{
				// Button access grows from stage 1 to stage 4; a state outside these four leaves
				// the button configuration unchanged.
				if (recruitUnitsState == TutorialState.RECRUIT_UNITS_1)
				{	
					ConfigAllowButtons(false, false, false, false, false, false, false);
					
					ConfigHUDButtonsVisibility();
				}
				else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_2)
				{
					ConfigAllowButtons(false, true, false, false, false, true, true);
					ConfigHUDButtonsVisibility();
				}
				else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_3)
				{
					ConfigAllowButtons(false, true, true, false, false, true, true);
					ConfigHUDButtonsVisibility();
				}
				else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_4)
				{
					ConfigAllowButtons(false, true, true, false, true, true, true);
					ConfigHUDButtonsVisibility();
				}

				// The first recruit stage always points at building A, unlocks only A and plays
				// the unlock animation for A alone.
				if (recruitUnitsState == TutorialState.RECRUIT_UNITS_1)
				{
					_tutorialScreenView.RecruitUnitsName.text = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_2;

					Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {true, false, false}, true);
					builderHUDScreenView.AnimateBuildingsUnlock(true, false, false);

					_tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_3, _tutorialScreenView.PosContextMsg_3);
					_tutorialScreenView.ActivateSmallInfoText(Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_RECRUIT, _tutorialScreenView.PosSmallInfo_Recruit_1);

					// Stored in a field rather than a local, so other members of the class can
					// reach the building that is currently highlighted.
					_buildingPointingAt = builderHUDScreenView.BuildingATransform;
					_tutorialScreenView.PointGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>(), _tutorialScreenView.PointerRadius_02, _tutorialScreenView.PointerAngle_02);
					_tutorialScreenView.MaskGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>());
					StartTapFeedback(_tutorialRecruitUnits, delegate() { return true; }, 1.0f, Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_RECRUIT, _tutorialScreenView.PosFeedbackInfo_2, _tutorialScreenView.PointerRadius_02, _tutorialScreenView.PointerAngle_02, true);

					Singleton<AnalyticsManager>.Instance.SendEventTutorial("04", "Recruit_UnitsA_" + GetTargetRecruitUnits(recruitUnitsState).ToString() + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_2 || recruitUnitsState == TutorialState.RECRUIT_UNITS_3 || recruitUnitsState == TutorialState.RECRUIT_UNITS_4)
				{
					// Later stages first allow all three buildings, and then narrow the allow
					// flags to the chosen building once the pointer is placed.
					Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {true, true, true}, true);

					// GetBestUnit selects the building; A, B and C each use their own pointer
					// radius and angle pair (03, 04, 05), message, mission text and feedback
					// position.
					GameBuilderManager.BuildingType bestUnit = Singleton<GameBuilderManager>.Instance.GetBestUnit();
					if (bestUnit == GameBuilderManager.BuildingType.A)
					{
						_buildingPointingAt = builderHUDScreenView.BuildingATransform;
						_tutorialScreenView.PointGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>(), _tutorialScreenView.PointerRadius_03, _tutorialScreenView.PointerAngle_03);
						_tutorialScreenView.MaskGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>());
						_tutorialScreenView.ActivateSmallInfoText(Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_RECRUIT, _tutorialScreenView.PosSmallInfo_Recruit_2);
						_tutorialScreenView.RecruitUnitsName.text = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_2;
						StartTapFeedback(_tutorialRecruitUnits, delegate() { return true; }, 1.0f, Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_RECRUIT, _tutorialScreenView.PosFeedbackInfo_3, _tutorialScreenView.PointerRadius_03, _tutorialScreenView.PointerAngle_03, true);

						// After pointing, only the chosen building keeps its flag, with false as
						// the trailing argument.
						Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {true, false, false}, false);
					}
					else if (bestUnit == GameBuilderManager.BuildingType.B)
					{
						_buildingPointingAt = builderHUDScreenView.BuildingBTransform;
						_tutorialScreenView.PointGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>(), _tutorialScreenView.PointerRadius_04, _tutorialScreenView.PointerAngle_04);
						_tutorialScreenView.MaskGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>());
						_tutorialScreenView.ActivateSmallInfoText(Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_SECOND_UNIT, _tutorialScreenView.PosSmallInfo_SecondUnit);
						_tutorialScreenView.RecruitUnitsName.text = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_10;
						StartTapFeedback(_tutorialRecruitUnits, delegate() { return true; }, 1.0f, Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_SECOND_UNIT, _tutorialScreenView.PosFeedbackInfo_4, _tutorialScreenView.PointerRadius_04, _tutorialScreenView.PointerAngle_04, true);

						Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {false, true, false}, false);
						
					}
					else if (bestUnit == GameBuilderManager.BuildingType.C)
					{
						_buildingPointingAt = builderHUDScreenView.BuildingCTransform;
						_tutorialScreenView.PointGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>(), _tutorialScreenView.PointerRadius_05, _tutorialScreenView.PointerAngle_05);
						_tutorialScreenView.MaskGraphicAndFollow(_buildingPointingAt.GetComponent<Graphic>());
						_tutorialScreenView.ActivateSmallInfoText(Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_THIRD_UNIT, _tutorialScreenView.PosSmallInfo_ThirdUnit);
						_tutorialScreenView.RecruitUnitsName.text = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_11;
						StartTapFeedback(_tutorialRecruitUnits, delegate() { return true; }, 1.0f, Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_THIRD_UNIT, _tutorialScreenView.PosFeedbackInfo_5, _tutorialScreenView.PointerRadius_05, _tutorialScreenView.PointerAngle_05, true);

						Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {false, false, true}, false);
					}

					if (recruitUnitsState == TutorialState.RECRUIT_UNITS_2)
					{
						// Events 25 and 55 carry the current ship strength level in the label,
						// while 40 sends a fixed label.
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("25", "Recruit_UnitsB_" + Singleton<EconomyManager>.Instance.GetShipStrengthCurrentLevel().ToString());
					}
					else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_3)
					{
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("40", "THUnitC");
					}
					else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_4)
					{
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("55", "THUnit_" + Singleton<EconomyManager>.Instance.GetShipStrengthCurrentLevel().ToString());
					}
				}
				
				// Free unit production is switched on for the whole recruit step and switched off
				// again in the last step of this timeline.
				Singleton<GameBuilderManager>.Instance.SetFreeUnitProduction(true);

				_tutorialScreenView.AnimationShowStep(_tutorialScreenView.RecruitUnitsContainer.GetComponent<Graphic>(), null, _tutorialScreenView.RecruitUnitsCheck.GetComponent<Graphic>());
				
				// Progress compares UserManager Strength with the stage target, for example
				// strength 3 and target 10 show "3/10".
				_tutorialScreenView.RecruitUnitsText.text = Singleton<UserManager>.Instance.Strength.ToString() + "/" + GetTargetRecruitUnits(recruitUnitsState).ToString();
			}));
			
			// Placed between the setup step and the teardown step, so the pointer, feedback and
			// free production stay in place until after this step.
			_tutorialRecruitUnits.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventRecruitUnits));
			
			_tutorialRecruitUnits.AddTutorialStep(new TutorialStepExecute(delegate (System.Object customData) 
			{
				// Teardown turns off all building flags, removes the pointer, the small info text
				// and the tap feedback, then plays the completion animation on the mission
				// container.
				Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] {false, false, false}, true);

				_tutorialScreenView.DisablePointer();
				_tutorialScreenView.DeactivateSmallInfoText();
				EndTapFeedback();

				_tutorialScreenView.AnimationCompleteStep(_tutorialScreenView.RecruitUnitsContainer.GetComponent<CanvasGroup>(), _tutorialScreenView.RecruitUnitsCheck.GetComponent<Graphic>(), null);
			}));
			// A one-second pause separates the completion animation from the final step that
			// removes the graphic mask.
			_tutorialRecruitUnits.AddTutorialStep(new TutorialStepWaitSeconds(1.0f));
			_tutorialRecruitUnits.AddTutorialStep(new TutorialStepExecute(delegate (System.Object customData) 
			{
				// The graphic mask is removed here rather than in the teardown step, so the
				// building stays masked during the pause.
				_tutorialScreenView.DisableGraphicMask();

				Singleton<GameBuilderManager>.Instance.SetFreeUnitProduction(false);

				if (recruitUnitsState == TutorialState.RECRUIT_UNITS_1)
				{
					// Stages 1 and 2 report _tapFeedbackTimesCounter in the label, and only stages
					// 1 and 3 append the FPS string.
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("05", "UnitsARecruited_" + _tapFeedbackTimesCounter.ToString() + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_2)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("26", "UnitsBRecruited_" + _tapFeedbackTimesCounter.ToString());
				}
				else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_3)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("41", "TBBuilder" + AnalyticsManager.GetAnalyticsFPSString(true));
				}
				else if (recruitUnitsState == TutorialState.RECRUIT_UNITS_4)
				{
					Singleton<AnalyticsManager>.Instance.SendEventTutorial("56", "TBBuilder");
				}
			}));
			// Starting the timeline is the last action; the captured stage value and HUD view are
			// read only when its steps execute.
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialRecruitUnits);
		}
	}
}
