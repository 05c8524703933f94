/*
 * Builds and starts the first-battle, totem-reward, upgrade-purchase and building-unlock
 * tutorials. Each Run method creates a TutorialTimeline named after a TutorialState value and
 * stores it in its own field. It then appends steps in the order they should play, mixing
 * immediate actions, waits on a control input, waits on custom game events, timed waits and
 * interstitial-ad steps from AddInterstitialSteps. Only after every step is added does it hand the
 * timeline to TutorialManager.StartTutorial. The steps share _tutorialScreenView for messages,
 * pointers and masks, and they switch the builder and battle managers between tutorial modes, so
 * one step often undoes what an earlier step set.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using ClashOfClickers.Managers;
using static ClashOfClickers.Documents.User;
using PluginsTemplate.Managers;

namespace ClashOfClickers.UI
{
    public partial class TutorialScreenController : ScreenController
    {
		#region "Methods"

        /// <summary>
        /// RunTutorialWinFirstBattle
        /// </summary>
        public void RunTutorialWinFirstBattle()
        {
            // The mission title is set before any step runs, so the win-battle panel already
            // carries its text when the Context_5 step animates it in.
            _tutorialScreenView.WinBattleName.text = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_3;

            // Looked up once, outside the steps, because the Context_5 step both waits on this
            // view's FightButton and points and masks it.
            BuilderHUDScreenView builderHUDScreenView = BuilderHUDScreenController.ScreenController.View as BuilderHUDScreenView;
            BuilderHUDMenuScreenController builderHUDMenu = BuilderHUDMenuScreenController.ScreenController;
			// Unlike RunTutorialUpgradePurchase, this shows the HUD menu without first checking
			// whether it is already visible.
			Singleton<ScreenManager>.Instance.ShowScreen(builderHUDMenu, new ScreenManager.ShowParameters (40));

			// The timeline is kept in a field and named from the enum value, so each tutorial
			// stage has its own timeline.
			_tutorialWinFirstBattle = new TutorialTimeline(TutorialState.WIN_FIRST_BATTLE.ToString());

            // Context_4
			_tutorialWinFirstBattle.AddTutorialStep(new TutorialStepWaitControlInput(_tutorialScreenView.ScreenMask, (unused, idc, us) =>
            {
                // All seven flags false locks every configurable button while the first context
                // message is read; later stages re-enable some of them with true flags.
                ConfigAllowButtons(false, false, false, false, false, false, false);
                ConfigHUDButtonsVisibility();
                _tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_4, _tutorialScreenView.PosContextMsg_4);
                _tutorialScreenView.ActivateBigInfoText(Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, _tutorialScreenView.PosBigInfo_2);
                // The full-screen input mask blocks the game while this step waits for a tap on
                // ScreenMask, and the second callback disables it again.
                _tutorialScreenView.ActivateScreenInputMask();
                Singleton<AnalyticsManager>.Instance.SendEventTutorial("06", "Context_4");
            },
            null,
            (unused, idc, us) =>
            {
                // The second callback hides exactly what the first one showed: the message, the
                // big tap hint and the screen input mask.
                _tutorialScreenView.DesactiveMessageTutorial();
                _tutorialScreenView.DeactivateBigInfoText();
                _tutorialScreenView.DisableScreenInputMask();
            }, null));

			// Inserir propaganda
			AddInterstitialSteps(_tutorialWinFirstBattle, 0, 2f, Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, 200, "07", "Interstitial_1");

            // Context_5
			_tutorialWinFirstBattle.AddTutorialStep(new TutorialStepWaitControlInput(builderHUDScreenView.FightButton, (unused, idc, us) =>
            {
                // Both builder and battle managers enter FirstBattleFtue mode before the fight,
                // and attack-text and combo-bar animations are hidden for this battle; the step
                // after the win sets OtherBattleFtue and turns both animations back on.
                Singleton<GameBuilderManager>.Instance.SetMode(GameBuilderManager.BuilderMode.FirstBattleFtue);
                BuilderHUDScreenController.ScreenController.ShowFightButton(true, 0);
                BuilderHUDMenuScreenController.ScreenController.ShowButtons(true, true, 0);
                Singleton<GameBattleManager>.Instance.SetMode(GameBattleManager.BattleMode.FirstBattleFtue);
                Singleton<GameBattleManager>.Instance.ShowAttackTextAnimation = false;
                Singleton<GameBattleManager>.Instance.ShowComboBarAnimation = false;

                // Only the first of the three buildings may generate at this point;
                // RunTutorialUnlockBuildings later passes all true to open the other two.
                Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] { true, false, false }, true);
                _tutorialScreenView.ActivateSmallInfoText(Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_GO_BATTLE, _tutorialScreenView.PosSmallInfo_GoBattle_1);
                _tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_5, _tutorialScreenView.PosContextMsg_5);
                Singleton<AnalyticsManager>.Instance.SendEventTutorial("08", "Context_5");
                // The pointer and mask follow the same FightButton this step waits on, so the only
                // control the player can press is the one that advances the tutorial.
                _tutorialScreenView.PointControlInputAndFollow(builderHUDScreenView.FightButton, _tutorialScreenView.PointerRadius_06, _tutorialScreenView.PointerAngle_06);
                _tutorialScreenView.MaskControlInputAndFollow(builderHUDScreenView.FightButton);
                _tutorialScreenView.AnimationShowStep(_tutorialScreenView.WinBattleContainer.GetComponent<UnityEngine.UI.Graphic>());
                // The win counter starts at zero and is shown as "0/1"; the win step later writes
                // "1/1" directly instead of reading _winBattles.
                _winBattles = 0;
                _tutorialScreenView.WinBattleText.text = _winBattles.ToString() + "/1";
            },
            string.Empty,
            (unused, idc, us) =>
            {
                // On leaving the step the pointer and graphic mask are cleared and the full-screen
                // input mask comes back on, so nothing can be pressed during the battle
                // transition.
                _tutorialScreenView.DisableGraphicMask();
                _tutorialScreenView.DisablePointer();
                _tutorialScreenView.DesactiveMessageTutorial();
                _tutorialScreenView.DeactivateSmallInfoText();
                _tutorialScreenView.ActivateScreenInputMask();
                // Battle input stays blocked through the transition and the Context_6 message, and
                // it is released only in the step that shows the tap-or-swipe hint.
                Singleton<GameBattleManager>.Instance.BlockInteraction = true;
                // Hides the menu buttons whose first flag was true in the Context_5 setup, leaving
                // the second group as it was.
                BuilderHUDMenuScreenController.ScreenController.ShowButtons(false, true, 0);
            },
            string.Empty));

            // BattleTransition_1
			_tutorialWinFirstBattle.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventBattleTransitionEnd));

            // Context_6
            _tutorialWinFirstBattle.AddTutorialStep(new TutorialStepWaitControlInput(_tutorialScreenView.ScreenMask, (unused, idc, us) =>
            {
                _tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_6, _tutorialScreenView.PosContextMsg_6);
                Singleton<AnalyticsManager>.Instance.SendEventTutorial("09", "Context_6");
                _tutorialScreenView.ActivateBigInfoText(Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, _tutorialScreenView.PosBigInfo_3);
                // Restarts the FPS measurement at the start of the battle; the win step appends
                // GetAnalyticsFPSString to its analytics event, pairing with this restart.
                AnalyticsManager.RestartFPSCalculation();
            },
            null,
            (unused, idc, us) =>
            {
                _tutorialScreenView.DesactiveMessageTutorial();
                _tutorialScreenView.DeactivateBigInfoText();
            }, null));

			// Inserir propaganda
            AddInterstitialSteps(_tutorialWinFirstBattle, 1, 2f, Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, 200, "10", "Interstitial_2");

            // Runs straight after the second interstitial, pointing at TapHandPointTo and lifting
            // BlockInteraction so the player's first tap or swipe can reach the battle.
            _tutorialWinFirstBattle.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    _tutorialScreenView.PointControlInputAndFollow(_tutorialScreenView.TapHandPointTo, _tutorialScreenView.PointerRadius_07, _tutorialScreenView.PointerAngle_07);
                    _tutorialScreenView.ActivateBigInfoText(Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP_OR_SWIPE, _tutorialScreenView.PosBigInfo_4);
                    // Must come after BlockInteraction was set to true when the Context_5 step
                    // ended; before this step, taps on the battle are ignored.
                    Singleton<GameBattleManager>.Instance.BlockInteraction = false;
                }
            ));

            // BattleStart_Tap_1
			_tutorialWinFirstBattle.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventBattleStartTap));

			_tutorialWinFirstBattle.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    _tutorialScreenView.DisablePointer();
                    _tutorialScreenView.DeactivateBigInfoText();
                }
			));

            // Disables the screen input mask so the player can keep fighting freely until the win
            // event arrives.
            _tutorialWinFirstBattle.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    Singleton<AnalyticsManager>.Instance.SendEventTutorial("11", "TS");
                    _tutorialScreenView.DisableScreenInputMask();
                }
            ));

            // WinBattle_1
			_tutorialWinFirstBattle.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventWinFirstBattle));

            // Undoes the first-battle setup: both managers move to OtherBattleFtue and the two
            // animations hidden at Context_5 return.
            _tutorialWinFirstBattle.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    Singleton<GameBuilderManager>.Instance.SetMode(GameBuilderManager.BuilderMode.OtherBattleFtue);
                    Singleton<GameBattleManager>.Instance.SetMode(GameBattleManager.BattleMode.OtherBattleFtue);
                    Singleton<GameBattleManager>.Instance.ShowAttackTextAnimation = true;
                    Singleton<GameBattleManager>.Instance.ShowComboBarAnimation = true;
                    _tutorialScreenView.WinBattleText.text = "1/1";
                    _tutorialScreenView.AnimationCompleteStep(_tutorialScreenView.WinBattleContainer.GetComponent<CanvasGroup>(), _tutorialScreenView.WinBattleCheck.GetComponent<UnityEngine.UI.Graphic>());
                    // The FPS string is appended to the event name, so this event's label carries
                    // the measurement started at Context_6.
                    Singleton<AnalyticsManager>.Instance.SendEventTutorial("12", "WinBattle_1" + AnalyticsManager.GetAnalyticsFPSString(true));
                }
            ));

			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialWinFirstBattle);
		}

        /// <summary>
        /// RunTutorialWinFirstBattleTotem
        /// </summary>
        public void RunTutorialWinFirstBattleTotem()
        {
            // This timeline branches at its first step, so the steps after it run only when a
            // reward is due.
            _tutorialWinFirstBattleTotem = new TutorialTimeline(TutorialState.WIN_FIRST_BATTLE_TOTEM.ToString());

            // CheckRewardToGive picks the label to jump to: rewardLb continues into the Context_7
            // steps just below, noRewardLb skips to the empty step at the end.
            _tutorialWinFirstBattleTotem.AddTutorialStep(
                new TutorialStepGoToLabelConditional(
                    CheckRewardToGive,
                    rewardLb,
                    noRewardLb
                )
            );

            // Defined straight after the conditional step, so taking the reward branch is the same
            // as falling through to the next step.
            _tutorialWinFirstBattleTotem.DefineLabel(rewardLb);

			// Context_7
            _tutorialWinFirstBattleTotem.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    ConfigAllowButtons(false, false, false, false, false, false, false);
                    ConfigHUDButtonsVisibility();
                    // Both HUD button groups are hidden while the player is steered to the totem.
                    ShowHUDButtons(false, false);
                    Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] { true, false, false }, true);
                    _tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_7, _tutorialScreenView.PosContextMsg_7);
                    Singleton<AnalyticsManager>.Instance.SendEventTutorial("13", "Context_7");
                    _tutorialScreenView.PointControlInputAndFollow(_tutorialScreenView.TapHandPointTo, _tutorialScreenView.PointerRadius_08, _tutorialScreenView.PointerAngle_08);
                    // Tap feedback stays active across the following custom-event steps and is
                    // stopped by EndTapFeedback after the reward closes.
                    StartTapFeedback(_tutorialWinFirstBattleTotem, () =>
                        {
                            // The condition is constant, so StartTapFeedback is never gated by
                            // game state here.
                            return true;
                        }, 1.0f, Singleton<TextsInGameData>.Instance.TUTORIAL_REINFORCEMENT, _tutorialScreenView.PosFeedbackInfo_6, _tutorialScreenView.PointerRadius_08, _tutorialScreenView.PointerAngle_08, false);
                    _tutorialScreenView.ActivateScreenInputMask();
                }
            ));

            // TXAbertura_0_1
			_tutorialWinFirstBattleTotem.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventStartBreakingTotem));

            _tutorialWinFirstBattleTotem.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    Singleton<AnalyticsManager>.Instance.SendEventTutorial("14", "TotemRewardStart_1");
                    _tutorialScreenView.DisableScreenInputMask();
                    _tutorialScreenView.DesactiveMessageTutorial();
                }
            ));

			// TMR_0_1
			_tutorialWinFirstBattleTotem.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventCloseReward));

            _tutorialWinFirstBattleTotem.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    EndTapFeedback();
                    Singleton<AnalyticsManager>.Instance.SendEventTutorial("15", "TotemRewardEnd_1");
                    _tutorialScreenView.ActivateScreenInputMask();
                }
            ));

            // Holds the input mask from the previous step on for one second before the next step
            // removes it.
            _tutorialWinFirstBattleTotem.AddTutorialStep(new TutorialStepWaitSeconds(1.0f, true));

            _tutorialWinFirstBattleTotem.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    _tutorialScreenView.DisableScreenInputMask();
                }
            ));

			// Label
            _tutorialWinFirstBattleTotem.DefineLabel(noRewardLb);

            // This empty step is the one noRewardLb lands on, so the label is followed by a step
            // rather than by the end of the step list.
            _tutorialWinFirstBattleTotem.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                }
            ));

            Singleton<TutorialManager>.Instance.StartTutorial(_tutorialWinFirstBattleTotem);
		}

        /// <summary>
        /// RunTutorialUpgradePurchase
        /// </summary>
        public void RunTutorialUpgradePurchase()
        {
            BuilderHUDScreenView builderHUDScreenView = BuilderHUDScreenController.ScreenController.View as BuilderHUDScreenView;
            BuilderPanelUpgradesScreenView builderPanelUpgradesScreenView = BuilderPanelUpgradesScreenController.ScreenController.View as BuilderPanelUpgradesScreenView;
            BuilderHUDMenuScreenController builderHUDMenu = BuilderHUDMenuScreenController.ScreenController;
            // Shows the HUD menu only when it is not already visible, since this stage can begin
            // with it still on screen.
            if(!Singleton<ScreenManager>.Instance.IsScreenVisible<BuilderHUDMenuScreenController>())
            {
                Singleton<ScreenManager>.Instance.ShowScreen(builderHUDMenu, new ScreenManager.ShowParameters (40));
            }

            _tutorialScreenView.PurchaseUpgradeName.text = Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_4;
            // The counter resets to "0/1" when the timeline is built and is set to "1/1" when the
            // upgrade panel is closed.
            _tutorialScreenView.PurchaseUpgradeText.text = "0/1";

			_tutorialUpgradePurchase = new TutorialTimeline(TutorialState.UPGRADE_PURCHASE.ToString());

			// The first step locks all buttons and lets only the first building generate before
			// the interstitial plays.
			_tutorialUpgradePurchase.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    ConfigAllowButtons(false, false, false, false, false, false, false);
                    ConfigHUDButtonsVisibility();
                    Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] { true, false, false }, true);
                }
            ));

			// Inserir propaganda
            AddInterstitialSteps(_tutorialUpgradePurchase, 2, 2f, Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, 200, "16", "Interstitial_3");

            _tutorialUpgradePurchase.AddTutorialStep(new TutorialStepWaitControlInput(builderHUDMenu.UpgradesControlInput, (unused, idc, us) =>
            {
                // Opens the second, sixth and seventh button flags and shows both HUD groups so
                // the upgrades button can be reached.
                ConfigAllowButtons(false, true, false, false, false, true, true);
                ShowHUDButtons(true, true);
                builderHUDMenu.ShowButtons(true, true, 0.0f);
                _tutorialScreenView.PointControlInputAndFollow(builderHUDMenu.UpgradesControlInput, _tutorialScreenView.PointerRadius_09, _tutorialScreenView.PointerAngle_09);
                _tutorialScreenView.MaskControlInputAndFollow(builderHUDMenu.UpgradesControlInput);
                _tutorialScreenView.AnimationShowStep(_tutorialScreenView.PurchaseUpgradeContainer.GetComponent<UnityEngine.UI.Graphic>());
                _tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_8, _tutorialScreenView.PosContextMsg_8);
                Singleton<AnalyticsManager>.Instance.SendEventTutorial("17", "Context_8");
            },
            string.Empty,
            (unused, idc, us) =>
            {
                _tutorialScreenView.AnimationHideStep(_tutorialScreenView.PurchaseUpgradeContainer.GetComponent<UnityEngine.UI.Graphic>());
                _tutorialScreenView.DesactiveMessageTutorial();
            },
            string.Empty));

            // The first upgrade row must already exist when this method runs, because
            // UpgradeRowsList[0] is indexed while the timeline is being built, not when the step
            // starts.
            _tutorialUpgradePurchase.AddTutorialStep(new TutorialStepWaitControlInput(builderPanelUpgradesScreenView.UpgradeRowsList[0].UpgradeBuyControlInput, (unused, idc, us) =>
            {
                _tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_9, _tutorialScreenView.PosContextMsg_9);
                Singleton<AnalyticsManager>.Instance.SendEventTutorial("18", "Context_9");
                _tutorialScreenView.PointControlInputAndFollow(builderPanelUpgradesScreenView.UpgradeRowsList[0].UpgradeBuyControlInput, _tutorialScreenView.PointerRadius_10, _tutorialScreenView.PointerAngle_10);
                _tutorialScreenView.MaskControlInputAndFollow(builderPanelUpgradesScreenView.UpgradeRowsList[0].UpgradeBuyControlInput);
                // The row's info button is disabled while the buy button is highlighted and turned
                // back on in the second callback.
                builderPanelUpgradesScreenView.UpgradeRowsList[0].EnableInfoButton(false);
            },
            string.Empty,
            (unused, idc, us) =>
            {
                _tutorialScreenView.DesactiveMessageTutorial();
                Singleton<AnalyticsManager>.Instance.SendEventTutorial("19", "TMR_0_1");
                builderPanelUpgradesScreenView.UpgradeRowsList[0].EnableInfoButton(true);
            },
            string.Empty));

			// TXMejoras
            _tutorialUpgradePurchase.AddTutorialStep(new TutorialStepWaitControlInput(builderPanelUpgradesScreenView.CloseButtonControlInput, (unused, idc, us) =>
            {
                _tutorialScreenView.PointControlInputAndFollow(builderPanelUpgradesScreenView.CloseButtonControlInput, _tutorialScreenView.PointerRadius_11, _tutorialScreenView.PointerAngle_11);
                _tutorialScreenView.MaskControlInputAndFollow(builderPanelUpgradesScreenView.CloseButtonControlInput);
            },
            string.Empty,
            (unused, idc, us) =>
            {
                Singleton<AnalyticsManager>.Instance.SendEventTutorial("20", "TXMejoras");
                _tutorialScreenView.PurchaseUpgradeText.text = "1/1";
                _tutorialScreenView.DisableGraphicMask();
                _tutorialScreenView.DisablePointer();
                // The input mask goes on before the completion animations and is removed only in
                // the innermost callback, so the player cannot act until both animations finish.
                _tutorialScreenView.ActivateScreenInputMask();
                // Chained callbacks run show, then complete, then unmask in that order; calling
                // them side by side would let the check animation start before the container is
                // visible.
                _tutorialScreenView.AnimationShowStep(_tutorialScreenView.PurchaseUpgradeContainer.GetComponent<UnityEngine.UI.Graphic>(), ()=>
                    {
                        _tutorialScreenView.AnimationCompleteStep(_tutorialScreenView.PurchaseUpgradeContainer.GetComponent<CanvasGroup>(), _tutorialScreenView.PurchaseUpgradeCheck.GetComponent<UnityEngine.UI.Graphic>(), ()=>
                            {
                                _tutorialScreenView.DisableScreenInputMask();
                            });
                    });
            },
            string.Empty));

            // A two-second pause after the purchase stage, before the tutorial moves on.
            _tutorialUpgradePurchase.AddTutorialStep(new TutorialStepWaitSeconds(2.0f, true));

			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialUpgradePurchase);
        }

        /// <summary>
        /// RunTutorialUnlockBuildings
        /// </summary>
        public void RunTutorialUnlockBuildings()
        {
            BuilderHUDScreenView builderHUDScreenView = BuilderHUDScreenController.ScreenController.View as BuilderHUDScreenView;
            BuilderHUDMenuScreenController builderHUDMenu = BuilderHUDMenuScreenController.ScreenController;

			// Unlike the upgrade stage, this one shows no menu screen and needs only the HUD view
			// for the unlock animation.
			_tutorialUnlockBuildings = new TutorialTimeline(TutorialState.UNLOCK_BUILDINGS.ToString());

			_tutorialUnlockBuildings.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    // Keeps the same button flags as the end of the upgrade stage while only the
                    // first building generates.
                    ConfigAllowButtons(false, true, false, false, false, true, true);
                    ConfigHUDButtonsVisibility();
                    Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] { true, false, false }, true);
                    _tutorialScreenView.ActivateMessageTutorial(Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_10, _tutorialScreenView.PosContextMsg_10);
                    Singleton<AnalyticsManager>.Instance.SendEventTutorial("23", "Context_10");
                    _tutorialScreenView.ActivateBigInfoText(Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, _tutorialScreenView.PosBigInfo_5);
                    _tutorialScreenView.ActivateScreenInputMask();
                }
            ));

			// The tap on ScreenMask is waited for only after this half-second delay.
			_tutorialUnlockBuildings.AddTutorialStep(new TutorialStepWaitSeconds(0.5f, true));

			// This wait has no callbacks; the message and tap hint from the previous step stay up
			// until the next step removes them.
			_tutorialUnlockBuildings.AddTutorialStep(new TutorialStepWaitControlInput(_tutorialScreenView.ScreenMask));

			_tutorialUnlockBuildings.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    _tutorialScreenView.DesactiveMessageTutorial();
                    _tutorialScreenView.DeactivateBigInfoText();

                    // All three buildings may generate from here on; the animation then plays only
                    // for the second and third, the two newly allowed.
                    Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[] { true, true, true }, true);
                    builderHUDScreenView.AnimateBuildingsUnlock(false, true, true);
                }
            ));

            // Keeps the input mask on for one second while the unlock animation plays.
            _tutorialUnlockBuildings.AddTutorialStep(new TutorialStepWaitSeconds(1.0f, true));

			_tutorialUnlockBuildings.AddTutorialStep(new TutorialStepExecute((unused) =>
                {
                    _tutorialScreenView.DisableScreenInputMask();
                }
            ));

			// Propaganda
            AddInterstitialSteps(_tutorialUnlockBuildings, 3, 2f, Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, 200, "24", "Interstitial_4");

			// Started only after every step, including the interstitial steps, has been appended.
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialUnlockBuildings);
		}

		#endregion
    }
}
