/*
 * Builds the free skill-tree lesson and holds the shared step helpers, event subscriptions and
 * lesson chaining for the tutorial controller. Each AddSteps_ helper only appends steps to a
 * TutorialTimeline, and their delegates capture the arguments and run later, once TutorialManager
 * plays the timeline. OnScreenTransitionEnd records the screen that just transitioned in, and when
 * that screen is the builder HUD it starts the lesson for UserManager.CurrentTutorial unless that
 * lesson's timeline is already running. OnTutorialFinished advances and saves the stored tutorial
 * state, then picks the next lesson from the timeline that ended and the state it ended in.
 */
using Facebook.Unity;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
    using ClashOfClickers.Managers;
    using TaldeNor.UI;
    using PluginsTemplate.Managers;
    using System;
    using UnityEngine;

    //Tutorial screen controller
    public partial class TutorialScreenController : ScreenController
    {
        #region Methods

        //Launch skill tree tutorial
        private void RunTutorialSkillTree()
        {
            // Marks a free-time lesson as running. The skill tree flag lets other code tell this
            // lesson apart from the other free lessons.
            RunningFreeTutorial = true;
            _runningFreeTutorialSkillTree = true;

            // Both views are read when the timeline is built, not when its steps run, so their
            // screen controllers must already exist at this point.
            BuilderHUDMenuScreenView builderHUDMenuScreenView = BuilderHUDMenuScreenController.ScreenController.View as BuilderHUDMenuScreenView;
            BuilderPanelPrestigeScreenView builderPanelPrestigeScreenView = BuilderPanelPrestigeScreenController.ScreenController.View as BuilderPanelPrestigeScreenView;

            // OnTutorialFinished has no branch that matches this timeline, so finishing it chains
            // no further lesson from there.
            _tutorialFreeSkillTree = new TutorialTimeline("SKILL_TREE");
            // Waits first for any pending reward to be closed, so the lesson does not start while
            // that popup is still open.
            AddSteps_WaitTotem(_tutorialFreeSkillTree);
            // Runs only after the reward wait above, so the button setup and the save happen once
            // no reward popup is pending.
            _tutorialFreeSkillTree.AddTutorialStep(new TutorialStepExecute(delegate (object customData)
            {
                // All seven flags are passed as true; the HUD visibility is then reapplied on the
                // next line.
                ConfigAllowButtons(true, true, true, true, true, true, true);
                ConfigHUDButtonsVisibility();
                //Disable Save
                UserManager.Instance.ActiveSave = false;
                // This save runs after ActiveSave is set to false. ActiveSave stays false for the
                // rest of the lesson until the final tap step sets it back to true.
                UserManager.Instance.SavePlayerData(true);
                // ANALYTICS
                AnalyticsManager.Instance.SendEventPostTutorial("SkillTree", true);
            }));
            // The message stays on screen through the first highlighted tap on the prestige button
            // and is hidden once that button is unmasked.
            AddSteps_ShowMessageTutorial(_tutorialFreeSkillTree, TextsInGameData.Instance.TUTORIAL_CONTEXT_SKILLTREE_1, _tutorialScreenView.PosContextMsg_SKILLTREE_1);
            // Only starts the pointer and mask following the prestige button, with radius and
            // angle read from the tutorial view; the following continues until the unmask step.
            AddSteps_MaskControlInput(_tutorialFreeSkillTree, builderHUDMenuScreenView.ButtonPrestigeControlInput, _tutorialScreenView.PointerRadius_SkillTree01, _tutorialScreenView.PointerAngle_SkillTree01);
            // No analytics arguments are given, so only the wait is queued and the timeline holds
            // here until the prestige button is tapped.
            AddSteps_WaitInput(_tutorialFreeSkillTree, builderHUDMenuScreenView.ButtonPrestigeControlInput);
            // Pairs with the mask step above; it removes both the pointer and the graphic mask
            // before the next highlight is set up.
            AddSteps_UnMask(_tutorialFreeSkillTree);
            // Hides the first context message only after the prestige tap, so it stays visible for
            // the whole highlight.
            AddSteps_HideMessageTutorial(_tutorialFreeSkillTree);

            // The second highlight targets the button inside the prestige panel that the first tap
            // opened, so the panel view must already exist when the lesson is built.
            AddSteps_MaskControlInput(_tutorialFreeSkillTree, builderPanelPrestigeScreenView.OpenSkillTreeBtt, _tutorialScreenView.PointerRadius_SkillTree02, _tutorialScreenView.PointerAngle_SkillTree02);
            // The timeline holds until the open-skill-tree button inside the prestige panel is
            // tapped.
            AddSteps_WaitInput(_tutorialFreeSkillTree, builderPanelPrestigeScreenView.OpenSkillTreeBtt);
            // Clears the second highlight before the full-screen tap step, which uses its own
            // input mask.
            AddSteps_UnMask(_tutorialFreeSkillTree);

            // Stays visible through the final tap and is hidden by the step right after that tap.
            AddSteps_ShowMessageTutorial(_tutorialFreeSkillTree, TextsInGameData.Instance.TUTORIAL_CONTEXT_SKILLTREE_2, _tutorialScreenView.PosContextMsg_SKILLTREE_2);
            // Waits for a tap anywhere on the full-screen mask. The first delegate runs when the
            // wait begins and highlights the skill to buy; the last one runs after the tap and
            // removes the overlay again.
            _tutorialFreeSkillTree.AddTutorialStep(new TutorialStepWaitControlInput(_tutorialScreenView.ScreenMask, delegate (ControlInput controlInput, string targetID, object customData)
            {
                // Start delegate of the wait: shows the tap prompt at the skill-tree position
                // before the player can tap.
                _tutorialScreenView.ActivateBigInfoText(TextsInGameData.Instance.PLAYER_ACTION_TAP, _tutorialScreenView.PosBigInfo_SKILLTREE_1);
                // The full-screen input mask is the target this step waits on, so it is turned on
                // here as the wait begins.
                _tutorialScreenView.ActivateScreenInputMask();
                // Background and mask are switched on together and switched off together in the
                // end delegate.
                _tutorialScreenView.ActivateScreenBackground();

                // Runs after the open-skill-tree tap, so the skill tree controller is expected to
                // exist by now; the skill to highlight comes from TutorialData.
                BuilderSkillTreeScreenController.ScreenController.HighlightSkill(TutorialData.Instance.BuyMetaSkill);
            }, null,
            delegate (ControlInput controlInput, string targetID, object customData)
            {
                // Each of these three calls undoes one activation from the start delegate.
                _tutorialScreenView.DeactivateBigInfoText();
                // Turning the mask off here lets input reach the screens below again once the
                // lesson ends.
                _tutorialScreenView.DisableScreenInputMask();
                // Removes the background that was shown with the mask.
                _tutorialScreenView.DisableScreenBackground();
                // Enable Save
                UserManager.Instance.ActiveSave = true;
                // Index 4 of CompletedFreeTutorials is the skill tree lesson's completion flag.
                UserManager.Instance.TutorialProgress.CompletedFreeTutorials[4] = true;
                // Saved after both ActiveSave and the completion flag are set, so this call runs
                // with saving back on and the lesson marked complete.
                UserManager.Instance.SavePlayerData(true);
            }));
            // Hides the second context message shown before the final tap.
            AddSteps_HideMessageTutorial(_tutorialFreeSkillTree);
            // The closing analytics step is the last one queued, so it runs only once every
            // earlier step has finished.
            _tutorialFreeSkillTree.AddTutorialStep(new TutorialStepExecute(delegate (object customData)
            {
                // Sent at the end of the lesson; the same event with true was sent at its start.
                AnalyticsManager.Instance.SendEventPostTutorial("SkillTree", false);
            }));
            // Started only after every step is queued; the whole timeline is built before any of
            // it runs.
            TutorialManager.Instance.StartTutorial(_tutorialFreeSkillTree);
        }

        //Steps
        private void AddSteps_WaitTotem(TutorialTimeline tutorial)
        {
            // Branches on CheckRewardToGive between the two labels defined below; the reward label
            // comes first so that path runs the close-reward wait.
            tutorial.AddTutorialStep(new TutorialStepGoToLabelConditional(CheckRewardToGive, rewardLb, noRewardLb));
            // Steps after this label up to the no-reward label run only on the reward path.
            tutorial.DefineLabel(rewardLb);
            // Uses the subscribe callback SubscribeCustomEventCloseReward, with the same (bool,
            // object) shape as the other subscribe methods here.
            tutorial.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventCloseReward));
            // Both paths meet here, so steps added after this call always run.
            tutorial.DefineLabel(noRewardLb);
        }

        //Show mission
        private void AddSteps_ShowMission(TutorialTimeline tutorial, string info, string result = null)
        {
            // info and result are captured when the step is added; result defaults to null when
            // the caller passes no result.
            tutorial.AddTutorialStep(new TutorialStepExecute(delegate (object customData)
            {
                // Runs when the timeline reaches this step, not when the helper is called.
                _tutorialScreenView.ShowMissionPanel(info, result);
            }));
        }

        //Show message
        private void AddSteps_ShowMessageTutorial(TutorialTimeline tutorial, string text, float offset)
        {
            // text and offset are captured now and used when the step runs, so later changes to
            // the caller's variables do not affect it.
            tutorial.AddTutorialStep(new TutorialStepExecute(delegate (object customData)
            {
                // Shows the message at the given offset; AddSteps_HideMessageTutorial removes it.
                _tutorialScreenView.ActivateMessageTutorial(text, offset);
            }));
        }

        //Hide message
        private void AddSteps_HideMessageTutorial(TutorialTimeline tutorial)
        {
            // Queues the hide as its own step so it happens in timeline order after the steps
            // before it.
            tutorial.AddTutorialStep(new TutorialStepExecute(delegate (object customData)
            {
                // Hides whatever message the last show step put up.
                _tutorialScreenView.DesactiveMessageTutorial();
            }));
        }

        //Mask control input
        private void AddSteps_MaskControlInput(TutorialTimeline tutorial, ControlInput controlInput, float handRadius, float handAngle, Graphic visualMaskedGraphic = null)
        {
            //Pointer and mask navigate to element
            tutorial.AddTutorialStep(new TutorialStepExecute(delegate (object customData) 
            {
                // The pointer is placed at handRadius and handAngle around the control and keeps
                // following it.
                _tutorialScreenView.PointControlInputAndFollow(controlInput, handRadius, handAngle);
                // visualMaskedGraphic is optional; with the default null only the control itself
                // is passed to the mask.
                _tutorialScreenView.MaskControlInputAndFollow(controlInput, visualMaskedGraphic);
            }));
        }

        //Wait until player input
        private void AddSteps_WaitInput(TutorialTimeline tutorial, ControlInput controlInput, string analyticsIndex = null, string analyticsLabel = null)
        {
            // The analytics step is added only when both index and label are given; with either
            // one null, only the wait is queued.
            if (analyticsIndex != null && analyticsLabel != null)
            {
                // Queued before the wait, so the analytics event is sent as soon as the wait is
                // reached, not after the tap.
                tutorial.AddTutorialStep(new TutorialStepExecute(delegate(object customData) {
                    // Both strings are captured and sent as index and label.
                    AnalyticsManager.Instance.SendEventTutorial(analyticsIndex, analyticsLabel);
                }));
            }
            // A wait with only the control and no delegates, so it does nothing beyond holding the
            // timeline until that control is tapped.
            tutorial.AddTutorialStep(new TutorialStepWaitControlInput(controlInput));
        }

        //UnMask control input
        private void AddSteps_UnMask(TutorialTimeline tutorial)
        {
            // Meant to follow an AddSteps_MaskControlInput call on the same timeline.
            tutorial.AddTutorialStep(new TutorialStepExecute(delegate (object customData)
            {
                // Stops the pointer that was following the control.
                _tutorialScreenView.DisablePointer();
                // Removes the mask around the control so the rest of the screen is tappable again.
                _tutorialScreenView.DisableGraphicMask();
            }));
        }

        //Show tutorial continue info
        private void AddInterstitialSteps(TutorialTimeline tutorial, int indInterstitial, float waitInput, string textContinue, int textContinueY, string analyticsStep = null, string analyticsAction = null)
        {
            //Interstitial
            tutorial.AddTutorialStep(new TutorialStepExecute(delegate (object customData)
            {
                // The input mask is turned on before the interstitial appears so taps land on the
                // mask while it is shown.
                _tutorialScreenView.ActivateScreenInputMask();
                // indInterstitial picks which interstitial to show; the end delegate below hides
                // the same index.
                _tutorialScreenView.ActivateInterstitial(indInterstitial);
                // Analytics is sent only when both strings are given, the same rule as in
                // AddSteps_WaitInput.
                if (analyticsStep != null && analyticsAction != null)
                {
                    // Sent when the interstitial appears, before the minimum wait.
                    AnalyticsManager.Instance.SendEventTutorial(analyticsStep, analyticsAction);
                }
            }));
            // The minimum wait keeps an early tap from skipping the interstitial before the
            // continue prompt appears.
            tutorial.AddTutorialStep(new TutorialStepWaitSeconds(waitInput, true));
            // After the minimum wait, waits for a tap on the full-screen mask that was turned on
            // above.
            tutorial.AddTutorialStep(new TutorialStepWaitControlInput(_tutorialScreenView.ScreenMask, 
            delegate (ControlInput controlInput, string targetID, object customData)
            {
                // The continue prompt appears only when this wait begins, that is after waitInput
                // seconds have passed.
                _tutorialScreenView.ActivateBigInfoText(textContinue, textContinueY);
            }, null, 
            delegate (ControlInput controlInput, string targetID, object customData)
            {
                // Hides the same interstitial index that was shown, then clears the prompt and the
                // mask.
                _tutorialScreenView.DesactivateInterstitial(indInterstitial);
                // Removes the continue prompt shown by the start delegate.
                _tutorialScreenView.DeactivateBigInfoText();
                // The mask goes off last, after the interstitial and prompt are hidden.
                _tutorialScreenView.DisableScreenInputMask();
            }));
        }

        //Custom events
        private void SubscribeCustomEventWinBattle(bool subscribe, System.Object customData)
        {
            // subscribe true attaches the handler; false only detaches it.
            if (subscribe)
            {
                // Removing first means repeated subscribe calls leave a single
                // OnBattleWinResultHandler attached.
                GameBattleManager.Instance.OnBattleEndResult -= OnBattleWinResultHandler;
                GameBattleManager.Instance.OnBattleEndResult += OnBattleWinResultHandler;
            }
            else
            {
                // Detaching is harmless when the handler is not attached, so unsubscribe may be
                // called more than once.
                GameBattleManager.Instance.OnBattleEndResult -= OnBattleWinResultHandler;
            }
        }

        /// <summary>
        /// Same remove-then-add pattern as the win-battle event, so the end-battle handler is
        /// attached at most once.
        /// </summary>
        private void SubscribeCustomEventEndBattle(bool subscribe, System.Object customData)
        {
            // Both battle subscriptions use OnBattleEndResult but attach different handlers, so
            // each is tracked on its own.
            if (subscribe)
            {
                GameBattleManager.Instance.OnBattleEndResult -= OnBattleEndResultHandler;
                GameBattleManager.Instance.OnBattleEndResult += OnBattleEndResultHandler;
            }
            else
            {
                // Unsubscribe detaches only the end-battle handler, leaving the win handler as it
                // is.
                GameBattleManager.Instance.OnBattleEndResult -= OnBattleEndResultHandler;
            }
        }

        //Events
        private void OnScreenTransitionEnd(ScreenController screenController, bool isTransitionIn)
        {
            // Transitions out are ignored, so _screenController always holds the last screen that
            // came in.
            if (isTransitionIn)
            {
                // Remembered so OnTutorialFinished can tell whether the builder HUD is on screen
                // before chaining the battle totem lessons.
                _screenController = screenController;

                // Lessons are only resumed when the builder HUD comes in; other screens just
                // update _screenController.
                if (screenController == BuilderHUDScreenController.ScreenController)
                {
                    // Each branch checks the timeline field for that step. The four orb states
                    // share _tutorialTapSwipeOrb, so a running orb lesson blocks all four
                    // branches.
                    if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_1 && !TutorialManager.Instance.IsTutorialRunning(_tutorialTapSwipeOrb))
                    {
                        // Each orb step passes its own target count from TutorialData, for example
                        // TargetOrbsRecollected1 for the first step.
                        RunTutorialTapSwipeOrb(ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_1, TutorialData.Instance.TargetOrbsRecollected1);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_2 && !TutorialManager.Instance.IsTutorialRunning(_tutorialTapSwipeOrb))
                    {
                        RunTutorialTapSwipeOrb(ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_2, TutorialData.Instance.TargetOrbsRecollected2);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_3 && !TutorialManager.Instance.IsTutorialRunning(_tutorialTapSwipeOrb))
                    {
                        RunTutorialTapSwipeOrb(ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_3, TutorialData.Instance.TargetOrbsRecollected3);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_4 && !TutorialManager.Instance.IsTutorialRunning(_tutorialTapSwipeOrb))
                    {
                        RunTutorialTapSwipeOrb(ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_4, TutorialData.Instance.TargetOrbsRecollected4);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_1 && !TutorialManager.Instance.IsTutorialRunning(_tutorialRecruitUnits))
                    {
                        // The four recruit states share _tutorialRecruitUnits in the same way as
                        // the orb states.
                        RunTutorialRecruitUnits(ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_1);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_2 && !TutorialManager.Instance.IsTutorialRunning(_tutorialRecruitUnits))
                    {
                        RunTutorialRecruitUnits(ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_2);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_3 && !TutorialManager.Instance.IsTutorialRunning(_tutorialRecruitUnits))
                    {
                        RunTutorialRecruitUnits(ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_3);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_4 && !TutorialManager.Instance.IsTutorialRunning(_tutorialRecruitUnits))
                    {
                        RunTutorialRecruitUnits(ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_4);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.WIN_FIRST_BATTLE && !TutorialManager.Instance.IsTutorialRunning(_tutorialWinFirstBattle))
                    {
                        // The first battle lesson highlights buttons on the HUD menu, so that
                        // screen is loaded and pushed before the timeline starts.
                        BuilderHUDMenuScreenController builderHUDMenuScreenController = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);
                        // Pushed at depth 40, the same depth RunTutorial uses for the HUD menu in
                        // its later steps.
                        ScreenManager.Instance.ShowScreen(builderHUDMenuScreenController, new ScreenManager.ShowParameters(40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null));
                        // Started only after the HUD menu show call above, so the lesson runs with
                        // the menu already pushed.
                        RunTutorialWinFirstBattle();
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.WIN_FIRST_BATTLE_TOTEM && !TutorialManager.Instance.IsTutorialRunning(_tutorialWinFirstBattleTotem))
                    {
                        // The same lesson OnTutorialFinished chains after the first battle when
                        // the builder HUD is current.
                        RunTutorialWinFirstBattleTotem();
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.UPGRADE_PURCHASE && !TutorialManager.Instance.IsTutorialRunning(_tutorialUpgradePurchase))
                    {
                        RunTutorialUpgradePurchase();
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.UNLOCK_BUILDINGS && !TutorialManager.Instance.IsTutorialRunning(_tutorialUnlockBuildings))
                    {
                        RunTutorialUnlockBuildings();
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_1 && !TutorialManager.Instance.IsTutorialRunning(_tutorialNormalBattle))
                    {
                        // The two normal battle states share _tutorialNormalBattle, and each
                        // passes its own state to the lesson.
                        RunTutorialNormalBattle(ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_1);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_2 && !TutorialManager.Instance.IsTutorialRunning(_tutorialNormalBattle))
                    {
                        RunTutorialNormalBattle(ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_2);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_TOTEM_1 && !TutorialManager.Instance.IsTutorialRunning(_tutorialNormalBattleTotem))
                    {
                        // Both totem states share _tutorialNormalBattleTotem.
                        RunTutorialNormalBattleTotem(ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_TOTEM_1);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_TOTEM_2 && !TutorialManager.Instance.IsTutorialRunning(_tutorialNormalBattleTotem))
                    {
                        RunTutorialNormalBattleTotem(ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_TOTEM_2);
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.UPGRADE_SHIP && !TutorialManager.Instance.IsTutorialRunning(_tutorialUpgradeShip))
                    {
                        RunTutorialUpgradeShip();
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.GACHA && !TutorialManager.Instance.IsTutorialRunning(_tutorialGacha))
                    {
                        RunTutorialGacha();
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.USE_HERO && !TutorialManager.Instance.IsTutorialRunning(_tutorialUseHero))
                    {
                        RunTutorialUseHero();
                    }
                    else if (UserManager.Instance.CurrentTutorial == ClashOfClickers.Documents.User.TutorialState.FREE_TIME && !TutorialManager.Instance.IsTutorialRunning(_tutorialFree))
                    {
                        // The last branch; when CurrentTutorial matches none of these states,
                        // nothing is started.
                        RunTutorialFree();
                    }
                }
            }
        }

        /// <summary>
        /// Left empty: nothing is done when a timeline starts.
        /// </summary>
        private void OnTutorialStart(TutorialTimeline timeline)
        {

        }

        /// <summary>
        /// Advances the saved tutorial state (except in FREE_TIME) and saves before chaining, so
        /// CurrentTutorial already points to the next state here; lastTutorial keeps the state that
        /// just finished to pick the follow-up lesson.
        /// </summary>
        private void OnTutorialFinished(TutorialTimeline timeline)
        {
            // Must be read before GoToNextTutorial; reading CurrentTutorial afterwards would
            // select the wrong branch below.
            ClashOfClickers.Documents.User.TutorialState lastTutorial = UserManager.Instance.CurrentTutorial;
            // FREE_TIME is the last state in the chain, so it is not advanced past.
            if (UserManager.Instance.CurrentTutorial != ClashOfClickers.Documents.User.TutorialState.FREE_TIME)
            {
                // Moves the stored state to the next one before the chained lesson below starts.
                UserManager.Instance.GoToNextTutorial();
            }
            // Saves whether or not the state was advanced, so a finished FREE_TIME lesson still
            // triggers a save.
            UserManager.Instance.SavePlayerData(true);

            // Chooses by the timeline object first, then by lastTutorial, because several steps
            // share one timeline.
            if (timeline == _tutorialTapSwipeOrb)
            {
                if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_1)
                {
                    // The first orb lesson leads to the first recruit lesson.
                    RunTutorialRecruitUnits(ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_1);
                }
                else if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_2)
                {
                    // After the second orb lesson the chain goes to unlocking buildings, not
                    // straight to the next recruit step; recruit step 2 follows the unlock lesson.
                    RunTutorialUnlockBuildings();
                }
                else if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_3)
                {
                    // Each orb step from the third on leads to the recruit step with the same
                    // number.
                    RunTutorialRecruitUnits(ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_3);
                }
                else if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_4)
                {
                    RunTutorialRecruitUnits(ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_4);
                }
            }
            else if (timeline == _tutorialRecruitUnits)
            {
                if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_1)
                {
                    // The first recruit lesson leads to the first battle.
                    RunTutorialWinFirstBattle();
                }
                else if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_2)
                {
                    // Recruit step 2 leads to normal battle 1, and recruit step 3 below leads to
                    // normal battle 2.
                    RunTutorialNormalBattle(ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_1);
                }
                else if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_3)
                {
                    RunTutorialNormalBattle(ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_2);
                }
                else if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_4)
                {
                    // The last recruit step leads to the hero lesson instead of another battle.
                    RunTutorialUseHero();
                }
            }
            else if (timeline == _tutorialWinFirstBattle)
            {
                // The totem lesson is only chained when the builder HUD is the current screen;
                // otherwise OnScreenTransitionEnd starts it once that screen transitions in.
                if (_screenController == BuilderHUDScreenController.ScreenController && !TutorialManager.Instance.IsTutorialRunning(_tutorialWinFirstBattleTotem))
                {
                    // The first battle lesson ends here and, when the guard passes, its totem
                    // lesson starts next.
                    RunTutorialWinFirstBattleTotem();
                }
            }
            else if (timeline == _tutorialWinFirstBattleTotem)
            {
                // The first totem lesson leads to the upgrade purchase lesson.
                RunTutorialUpgradePurchase();
            }
            else if (timeline == _tutorialUpgradePurchase)
            {
                // The upgrade purchase lesson returns to the orb lessons at step 2.
                RunTutorialTapSwipeOrb(ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_2, TutorialData.Instance.TargetOrbsRecollected2);
            }
            else if (timeline == _tutorialUnlockBuildings)
            {
                // Unlocking buildings leads to recruit step 2.
                RunTutorialRecruitUnits(ClashOfClickers.Documents.User.TutorialState.RECRUIT_UNITS_2);
            }
            else if (timeline == _tutorialNormalBattle)
            {
                // Same guard as the first battle: the totem lesson waits for the builder HUD to be
                // the current screen before it starts.
                if (_screenController == BuilderHUDScreenController.ScreenController && !TutorialManager.Instance.IsTutorialRunning(_tutorialNormalBattleTotem))
                {
                    // Which totem step runs is taken from the battle step that just finished:
                    // battle 1 gives totem 1, battle 2 gives totem 2.
                    if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_1)
                    {
                        RunTutorialNormalBattleTotem(ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_TOTEM_1);
                    }
                    else if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_2)
                    {
                        RunTutorialNormalBattleTotem(ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_TOTEM_2);
                    }
                }
            }
            else if (timeline == _tutorialNormalBattleTotem)
            {
                if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_TOTEM_1)
                {
                    // Totem 1 leads to the ship upgrade and totem 2 leads to the gacha lesson.
                    RunTutorialUpgradeShip();
                }
                else if (lastTutorial == ClashOfClickers.Documents.User.TutorialState.NORMAL_BATTLE_TOTEM_2)
                {
                    RunTutorialGacha();
                }
            }
            else if (timeline == _tutorialUpgradeShip)
            {
                // The ship upgrade returns to the orb lessons at step 3.
                RunTutorialTapSwipeOrb(ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_3, TutorialData.Instance.TargetOrbsRecollected3);
            }
            else if (timeline == _tutorialGacha)
            {
                // The gacha lesson returns to the orb lessons at step 4.
                RunTutorialTapSwipeOrb(ClashOfClickers.Documents.User.TutorialState.TAP_SWIPE_ORB_4, TutorialData.Instance.TargetOrbsRecollected4);
            }
            else if (timeline == _tutorialUseHero)
            {
                // The hero lesson is the last chained step and leads into the free-time lesson.
                RunTutorialFree();
            }
        }

        /// <summary>
        /// This one adds the handler without removing it first, so each subscribe call adds one
        /// more OnTapZone subscription until a matching unsubscribe.
        /// </summary>
        private void SubscribeCustomEventCollectOrbs(bool subscribe, System.Object customData)
        {
            if (subscribe)
            {
                BuilderScreenController.ScreenController.OnTapZone += OnTapZoneHandler;
            }
            else
            {
                // Each unsubscribe call removes one subscription, so it must be called as many
                // times as subscribe was.
                BuilderScreenController.ScreenController.OnTapZone -= OnTapZoneHandler;
            }
        }

        /// <summary>
        /// Remove-then-add keeps at most one OnTapGenerateBuilding subscription.
        /// </summary>
        private void SubscribeCustomEventRecruitUnits(bool subscribe, System.Object customData)
        {
            if (subscribe)
            {
                // Removing first keeps repeated subscribe calls from stacking
                // OnTapGenerateBuildingHandler.
                BuilderScreenController.ScreenController.OnTapGenerateBuilding -= OnTapGenerateBuildingHandler;
                BuilderScreenController.ScreenController.OnTapGenerateBuilding += OnTapGenerateBuildingHandler;
            }
            else
            {
                // Detaches from the builder screen's OnTapGenerateBuilding event.
                BuilderScreenController.ScreenController.OnTapGenerateBuilding -= OnTapGenerateBuildingHandler;
            }
        }

        #endregion
    }
}
