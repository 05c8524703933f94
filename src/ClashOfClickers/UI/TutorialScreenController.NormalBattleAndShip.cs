/*
 * Builds and starts three scripted tutorial timelines: the normal battle, the post-battle totem
 * reward and the ship upgrade. Each public method fills a TutorialTimeline with ordered steps and
 * hands it to the TutorialManager singleton. Execute steps change the HUD, masks, pointer and
 * text; wait and custom-event steps hold the timeline until the player acts or a game event fires.
 * Steps branch on UserManager.CurrentTutorial when they run, so one timeline can serve several
 * tutorial states. The steps share the _tutorialScreenView overlay, so each step must clear what
 * an earlier step switched on.
 */
#region USINGS
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.UI;
using PluginsTemplate.Managers;

#endregion

namespace ClashOfClickers.UI
{
	public partial class TutorialScreenController : ScreenController 
	{


		#region Constant and Static Variables

		#endregion

		#region Private Variables

		#endregion

		#region Public Properties

		#endregion

		#region Static Methods

		#endregion


		#region Public Methods

		#region TUTORIALS

		/// <summary>
		/// The timeline is named from the given state, but each step checks
		/// UserManager.CurrentTutorial when it runs, so the two can differ. NORMAL_BATTLE_1 gets
		/// the prefight mask, the context message and its own analytics. NORMAL_BATTLE_2 gets a
		/// follow mask instead. Any other state gets only the pointer in step 6.
		/// </summary>
		public void RunTutorialNormalBattle(TutorialState normalBattleState)
		{
			// Referencias de casa coisa que está sendo executada no tutorial
			Graphic winBattleMissionPanel 		  = _tutorialScreenView.WinBattleContainer.GetComponent<Graphic>();
			// This check graphic is shared by step 1, which shows it, and step 13, which marks it
			// complete.
			Graphic winBattleMissionPanelCheck 	  = _tutorialScreenView.WinBattleCheck.GetComponent<Graphic>();
			// Both views must be of these types when this method is called, not just later. The
			// wait steps below read FightButton and BattleControlInput while the timeline is being
			// built, and an `as` cast that fails yields null.
			BuilderHUDScreenView builderHUDScreenView = BuilderHUDScreenController.ScreenController.View as BuilderHUDScreenView;
			BuilderPrefightScreenView builderPrefightScreenView = BuilderPrefightScreenController.ScreenController.View as BuilderPrefightScreenView;


			// Criação do nosso tutorial
			_tutorialNormalBattle = new TutorialTimeline(normalBattleState.ToString());


			//Passo 0
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) =>
				{
					// Liberação da HUD
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1)
					{
						// For NORMAL_BATTLE_1 this differs from the other branch only in the third
						// argument, false here against true there. The other branch covers every
						// state except NORMAL_BATTLE_1.
						ConfigAllowButtons(false, true, false, false, false, true, true);
					}
					else
					{
						ConfigAllowButtons(false, true, true, false, false, true, true);
					}
					// Runs after the allow flags are set, whichever branch was taken.
					ConfigHUDButtonsVisibility();
				}));


			// Passo 1.. explicação das missões e follow batle

			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Anim. aparecer o check e container das missões 
					_tutorialScreenView.AnimationShowStep(winBattleMissionPanel, null, winBattleMissionPanelCheck);

					// Missões
					_tutorialScreenView.WinBattleName.text = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_5;
					// Mission progress starts at "0/1". Step 13 sets it to "1/1" after the
					// battle-end event.
					_tutorialScreenView.WinBattleText.text = "0/1";

					// Analytics
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1)
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("27","TBBuilder_WinBattles_1");

					// Instanciamento do ponteiro e textos
					_tutorialScreenView.PointControlInputAndFollow(builderHUDScreenView.FightButton, _tutorialScreenView.PointerRadius_12, _tutorialScreenView.PointerAngle_12);
					// Pointer and mask both follow the Fight button. Step 3 removes both once step
					// 2 has seen the press.
					_tutorialScreenView.MaskControlInputAndFollow(builderHUDScreenView.FightButton);
					_tutorialScreenView.ActivateSmallInfoText(Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_GO_BATTLE, _tutorialScreenView.PosSmallInfo_GoBattle_2);
				}));



// Passo 2.. espero a interação	com botão Fight
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepWaitControlInput(builderHUDScreenView.FightButton));




// Passo 3.. guardar zerado

			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Clears everything step 1 put on the Fight button. It then raises the
					// full-screen input mask so nothing can be tapped while the prefight event
					// step runs. Step 5 removes that mask.
					Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool [] {true, true, true}, true);
					_tutorialScreenView.DisablePointer();
					_tutorialScreenView.DisableGraphicMask();
					_tutorialScreenView.DeactivateSmallInfoText();
					_tutorialScreenView.ActivateScreenInputMask();
				}));
																		  


// Passo 4.. evento que controla prefight
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventPrefight)); 






// Passo 5... desativar mask após troca de tela

			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Removes the screen mask raised in step 3, once the prefight custom event has
					// let the timeline continue.
					_tutorialScreenView.DisableScreenInputMask();
				}));
			// Passo 6... mensagem de instruções e masks no battle control
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Step 8 mirrors this branch. It removes the prefight mask and the context
					// message only for NORMAL_BATTLE_1, while the pointer and graphic mask are
					// removed in every state.
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1)
					{
						// Mask do prefight
						_tutorialScreenView.MaskPrefight();
						// Instanciamento do texto
						_tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_11, _tutorialScreenView.PosContextMsg_11);

						// Analytics
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("28","Context_11");
					}
					else if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_2)
					{
						// This follow mask is removed by DisableGraphicMask in step 8.
						_tutorialScreenView.MaskControlInputAndFollow(builderPrefightScreenView.BattleControlInput);
						// Analytics
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("42","TBPrefight");

					}
					// Instanciamento do ponteiro e textos
					_tutorialScreenView.PointControlInputAndFollow(builderPrefightScreenView.BattleControlInput, _tutorialScreenView.PointerRadius_13, _tutorialScreenView.PointerAngle_13);
				}));

																		  


// Passo 7.. espero botão do battle
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepWaitControlInput(builderPrefightScreenView.BattleControlInput));


// Passo 8... Desativa mask e seta o passo para controle do fim da battle
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Undoes only what step 6 added for NORMAL_BATTLE_1.
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1)
					{
						_tutorialScreenView.DisablePrefightMask();
						_tutorialScreenView.DesactiveMessageTutorial();
					}
					_tutorialScreenView.DisablePointer();
					_tutorialScreenView.DisableGraphicMask();
					// The screen mask covers the battle transition event in step 9 and is lifted
					// again at the start of step 10.
					_tutorialScreenView.ActivateScreenInputMask();
				}));



// Passo 9.. eventos da ida e da battle
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventBattleTransitionEnd));



// Passo 10 ... Aguardo Tap no HandControl
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// With the mask gone, the pointer moves to TapHandPointTo. The next
					// custom-event step then holds the timeline until the tap event, and step 11
					// removes the pointer.
					_tutorialScreenView.DisableScreenInputMask();
					// Seto a mask que sigo o guarda para poder pegá-lo
					_tutorialScreenView.PointControlInputAndFollow(_tutorialScreenView.TapHandPointTo, _tutorialScreenView.PointerRadius_14, _tutorialScreenView.PointerAngle_14);
				}));
			// Evento que espera o tap no guarda
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventBattleStartTap));



// Passo 11
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Analytics
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1)
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("29","TS");
					else if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_2)
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("43","TS");
					
					// Tiro o ponteiro do guarda
					_tutorialScreenView.DisablePointer();
				}));

			// Passo 12 ... Aguardo o fim da battle
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventEndBattle));
			


// Passo 13 Complete missions
			_tutorialNormalBattle.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Analytics
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1)
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("30","WinBattle_2" + AnalyticsManager.GetAnalyticsFPSString(true));
					else if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_2)
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("44","WinBattle_3" + AnalyticsManager.GetAnalyticsFPSString(true));

					// Complete na missão
					_tutorialScreenView.WinBattleText.text = "1/1";
					// After the battle-end event, for example, the text goes from "0/1" to "1/1"
					// and the check graphic from step 1 is animated as complete.
					_tutorialScreenView.AnimationCompleteStep(_tutorialScreenView.WinBattleContainer.GetComponent<CanvasGroup>(), winBattleMissionPanelCheck);
				}));
		


			// Chamada do tutorial
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialNormalBattle);

		}


		/// <summary>
		/// CheckRewardToGive picks between the two labels. rewardLb runs the reward sequence and
		/// noRewardLb leads to a single empty step. As in the battle tutorial, branches inside the
		/// steps read UserManager.CurrentTutorial rather than the passed state.
		/// </summary>
		public void RunTutorialNormalBattleTotem(TutorialState normalBattleTotemState)
		{
			// The timeline is named after the passed state, such as NORMAL_BATTLE_TOTEM_1 or
			// NORMAL_BATTLE_TOTEM_2.
			_tutorialNormalBattleTotem = new TutorialTimeline(normalBattleTotemState.ToString());
			
			
			
			// Passo 0
			_tutorialNormalBattleTotem.AddTutorialStep(new TutorialStepGoToLabelConditional(CheckRewardToGive, rewardLb, noRewardLb));
			
			
			// Passo 1
			_tutorialNormalBattleTotem.DefineLabel(rewardLb);
			

			// First step under rewardLb.
			_tutorialNormalBattleTotem.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{ 
					// Liberação da HUD
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_TOTEM_1)
					{
						// If the state is neither totem state, no allow flags are set here, but
						// the visibility call below still runs.
						ConfigAllowButtons(false, true, false, false, false, true, true);
					}
					else if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_TOTEM_2)
					{
						ConfigAllowButtons(false, true, true, false, false, true, true);
					}
					
					ConfigHUDButtonsVisibility();
					// The HUD visibility and allow calls here run before building generation is
					// enabled and before the pointer is placed.
					ShowHUDButtons(false, false);
					
					
					// Same three-flag call that the battle tutorial makes after the Fight press.
					Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool [] {true, true, true}, true);
					
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_TOTEM_1)
					{
						// Analytics ids pair up across steps 1 and 3: 31 with 32 for the first
						// totem state, and 45 with 46 for the second.
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("31","TotemRewardStart_2");
					}
					else if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_TOTEM_2)
					{
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("45","TotemRewardStart_3");
					}
					
					// Pointer radius and angle 15 are reused by the tap feedback started on the
					// next line.
					_tutorialScreenView.PointControlInputAndFollow(_tutorialScreenView.TapHandPointTo, _tutorialScreenView.PointerRadius_15, _tutorialScreenView.PointerAngle_15);
					// The condition lambda always returns true. The feedback stays active until
					// EndTapFeedback in step 3, after the close-reward event.
					StartTapFeedback(_tutorialNormalBattleTotem ,() => {return true;}, 1.0f, Singleton<TextsInGameData>.Instance.TUTORIAL_REINFORCEMENT,  _tutorialScreenView.PosFeedbackInfo_7, _tutorialScreenView.PointerRadius_15, _tutorialScreenView.PointerAngle_15);
				}));
			
			
			
			// Passo 2
			// Espero pelo evento na escuta externa, para liberar esse passo
			_tutorialNormalBattleTotem.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventCloseReward));
			
			

			// Passo 3
			_tutorialNormalBattleTotem.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Stops the feedback started in step 1 before the input mask goes back up.
					EndTapFeedback();
					if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_TOTEM_1)
					{
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("32","TotemRewardEnd_2");
					}
					else if (Singleton<UserManager>.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_TOTEM_2)
					{
						Singleton<AnalyticsManager>.Instance.SendEventTutorial("46","TotemRewardEnd_3");
					}
					// Blocks input during the one-second wait step that follows; step 5 lifts it.
					_tutorialScreenView.ActivateScreenInputMask();
				}));
			
			// Passo 4...  Delay para o player terminar a smoothmotion
			_tutorialNormalBattleTotem.AddTutorialStep(new TutorialStepWaitSeconds(1.0f));
			
			// Passo 5... Tiro a mask - senão o player só pode botar ele na moeda
			_tutorialNormalBattleTotem.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Last step of the reward branch; the timeline then goes on to the step under
					// noRewardLb.
					_tutorialScreenView.DisableScreenInputMask();
				}));


			
			// Passo 6
			_tutorialNormalBattleTotem.DefineLabel(noRewardLb);
			// Does nothing; it is the step that noRewardLb marks.
			_tutorialNormalBattleTotem.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{}));


			// Chamada do tutorial
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialNormalBattleTotem);
		}
		
		
		
		/// <summary>
		/// Unlike the other two, this method takes no state and always names its timeline
		/// UPGRADE_SHIP. The mission container is filled in before the timeline starts, shown when
		/// the ship step begins and hidden when it ends. It is shown again and completed when the
		/// close button step ends.
		/// </summary>
		public void RunTutorialUpgradeShip()
		{
			// Personalizações 
			_tutorialScreenView.PurchaseUpgradeName.text   = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_6;
			// Set to "1/1" when the close button step finishes in step 7.
			_tutorialScreenView.PurchaseUpgradeText.text = "0/1";
			
			// Referencias de casa coisa que está sendo executada no tutorial
			BuilderShipUpgradesScreenView builderShipUpgradesScreenView = BuilderShipUpgradesScreenController.ScreenController.View as BuilderShipUpgradesScreenView;
			// The menu controller itself is kept, not its view, because ShipControlInput is read
			// from the controller.
			BuilderHUDMenuScreenController builderHudMenu = BuilderHUDMenuScreenController.ScreenController;
			
			
			
			
			// Criação do nosso tutorial
			_tutorialUpgradeShip = new TutorialTimeline(TutorialState.UPGRADE_SHIP.ToString());
			
			
			
			
			// Passo 1... interstitial
			_tutorialUpgradeShip.AddTutorialStep(new TutorialStepWaitControlInput(_tutorialScreenView.ScreenMask, 
			                                                                      (ControlInput a, string b, System.Object c) => 
			                                                                      {
				// Libero HUD
				ConfigAllowButtons(false, true, false, false, false, true, true);
				// The first delegate of this step sets up the HUD, the radar message, the tap text
				// and the screen mask. The second delegate removes the tap text, the screen mask
				// and the message.
				ConfigHUDButtonsVisibility();
				
				
				// Instanciamento do texto - MENSAGEM DO RADAR
				_tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_12, _tutorialScreenView.PosContextMsg_12);

				// Analytics
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("33","Context_12");
				
				// Instanciamento do texto da parte de baixo
				_tutorialScreenView.ActivateBigInfoText(Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, _tutorialScreenView.PosBigInfo_6);
				
				// This step waits on ScreenMask, so the full-screen mask raised here is the
				// control the player taps.
				_tutorialScreenView.ActivateScreenInputMask();

			}, null, (ControlInput a, string b, System.Object c) => 
				{
					_tutorialScreenView.DeactivateBigInfoText();
					_tutorialScreenView.DisableScreenInputMask();
					_tutorialScreenView.DesactiveMessageTutorial();
				}, null));



			// Passo 2
			_tutorialUpgradeShip.AddTutorialStep(new TutorialStepExecute((System.Object a) => 
				{
					// Desativo o ponteiro
					_tutorialScreenView.DisablePointer();
				}));
			
			
			// Passo 3 e 4 - aguardo tap para sumir o bigger info e ativar o Monges
			AddInterstitialSteps(_tutorialUpgradeShip, 4, 2.0f, Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, 200, "34", "Interstitial_5");
			
			
			// Passo 5... Espero que o monge aperte o botao da ship
			_tutorialUpgradeShip.AddTutorialStep(new TutorialStepWaitControlInput(builderHudMenu.ShipControlInput,
			                                                                      (ControlInput a, string b, System.Object c) => 
			                                                                      {
				// Unlike step 1, the third allow flag is true here, matching the non-first battle
				// configuration.
				ConfigAllowButtons(false, true, true, false, false, true, true);
				Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool [] {true, true, true}, true);
				_tutorialScreenView.PointControlInputAndFollow(builderHudMenu.ShipControlInput, _tutorialScreenView.PointerRadius_16, _tutorialScreenView.PointerAngle_16);
				_tutorialScreenView.MaskControlInputAndFollow(builderHudMenu.ShipControlInput);
				// The second delegate of this step hides the container again. Step 7 shows it once
				// more and completes it.
				_tutorialScreenView.AnimationShowStep(_tutorialScreenView.PurchaseUpgradeContainer.GetComponent<Graphic>(), null, _tutorialScreenView.PurchaseUpgradeCheck.GetComponent<Graphic>());
				
				
				// Analytics
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("35","TMSBuilder");
				
			},string.Empty,  (ControlInput a, string b, System.Object c) => 
				{
					// Only the container is hidden; the pointer and mask on the ship button stay
					// until later steps move or disable them.
					_tutorialScreenView.AnimationHideStep(_tutorialScreenView.PurchaseUpgradeContainer.GetComponent<Graphic>(), null);
				}, string.Empty));


			// Passo 6... Espero que o monge aperte o botao do upgrade 
			_tutorialUpgradeShip.AddTutorialStep(new TutorialStepWaitControlInput(builderShipUpgradesScreenView.ButtonUpgrade,
			                                                                      (ControlInput a, string b, System.Object c) => 
			                                                                      {
				
				// Step 6 has an empty closing delegate. The pointer and mask stay on the upgrade
				// button until step 7 points them at the close button.
				_tutorialScreenView.PointControlInputAndFollow(builderShipUpgradesScreenView.ButtonUpgrade, _tutorialScreenView.PointerRadius_17, _tutorialScreenView.PointerAngle_17);
				_tutorialScreenView.MaskControlInputAndFollow(builderShipUpgradesScreenView.ButtonUpgrade);

				// Analytics
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("36","TMS_0");
				
			},null, (ControlInput a, string b, System.Object c) => {},null));


			// Passo 7... Espero que o monge aperte o close para sair da tela de ship upgrade
			// E mostrar a mask para explicar das watchtowers
			_tutorialUpgradeShip.AddTutorialStep(new TutorialStepWaitControlInput(builderShipUpgradesScreenView.CloseButtonControlInput,
			                                                                      (ControlInput a, string b, System.Object c) => 
			                                                                      {
				
				// Analytics
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("37","Context_13");
				
				// Instanciamento do texto - MENSAGEM DO RADAR
				_tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_13, _tutorialScreenView.PosContextMsg_13);
				
				// Seto o pointer
				_tutorialScreenView.PointControlInputAndFollow(builderShipUpgradesScreenView.CloseButtonControlInput, _tutorialScreenView.PointerRadius_18, _tutorialScreenView.PointerAngle_18);
				// The second delegate below disables this mask and pointer along with the message.
				_tutorialScreenView.MaskControlInputAndFollow(builderShipUpgradesScreenView.CloseButtonControlInput);
			},string.Empty,  (ControlInput a, string b, System.Object c) => 
			                 			{
			                 				// Progress moves from "0/1" to "1/1" only when the
			                 				// close button step finishes, not on the upgrade
			                 				// press.
			                 				_tutorialScreenView.PurchaseUpgradeText.text = "1/1";
											_tutorialScreenView.DesactiveMessageTutorial();
											_tutorialScreenView.DisableGraphicMask();
											_tutorialScreenView.DisablePointer();
											// AnimationCompleteStep is passed as a callback to
											// AnimationShowStep, so the container hidden in step 5
											// is shown again and then marked complete with the
											// purchase check graphic.
											_tutorialScreenView.AnimationShowStep(_tutorialScreenView.PurchaseUpgradeContainer.GetComponent<Graphic>(), () => {_tutorialScreenView.AnimationCompleteStep(_tutorialScreenView.PurchaseUpgradeContainer.GetComponent<CanvasGroup>(), _tutorialScreenView.PurchaseUpgradeCheck.GetComponent<Graphic>());}, null);
										}, string.Empty));
	
	
			// Chamada do tutorial
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialUpgradeShip);
		}

		#endregion
		#endregion
	}
}
