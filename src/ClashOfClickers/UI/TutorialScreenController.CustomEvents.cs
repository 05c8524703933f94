/*
 * Advances the tutorial when gameplay events fire: it attaches and detaches handlers on battle,
 * builder, gacha and hero-deck sources, and routes each event to the timeline that matches the
 * user's current tutorial state. The Subscribe methods take a flag and an opaque data object, and
 * each one hooks or unhooks a single event. The handlers read
 * UserManager.Instance.CurrentTutorial, or the free-tutorial flags, and call
 * TutorialManager.Instance.NextStep on the matching TutorialTimeline field. The orb and recruit
 * handlers also update progress text and close the tap feedback coroutine that StartTapFeedback
 * starts and EndTapFeedback stops.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.UI;
using static ClashOfClickers.Documents.User;
using System;
using UnityEngine.EventSystems;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
    public partial class TutorialScreenController : ScreenController
    {
    #region Subscribe Custom Event Methods
        /// <summary>
        /// Removing the handler before adding it means repeated subscribe calls leave exactly one
        /// registration, so NextStep is not called twice per event. Unsubscribing only removes it.
        /// This same pattern is used by most Subscribe methods below.
        /// </summary>
        private void SubscribeCustomEventBattleTransitionEnd(bool subscribe, object customData)
        {
            if (subscribe)
            {
                GameBattleManager.Instance.OnIniCloudsEnded -= OnIniCloudsEndedHandler;
                GameBattleManager.Instance.OnIniCloudsEnded += OnIniCloudsEndedHandler;
            }
            else
            {
                GameBattleManager.Instance.OnIniCloudsEnded -= OnIniCloudsEndedHandler;
            }
        }

        private void SubscribeCustomEventBattleStartTap(bool subscribe, object customData)
        {
            if (subscribe)
            {
                BattleHUDScreenController.ScreenController.OnTapToFightClicked -= OnTapToFightClickedHandler;
                BattleHUDScreenController.ScreenController.OnTapToFightClicked += OnTapToFightClickedHandler;
            }
            else
            {
                BattleHUDScreenController.ScreenController.OnTapToFightClicked -= OnTapToFightClickedHandler;
            }
        }

        /// <summary>
        /// customData is ignored when subscribing.
        /// </summary>
        private void SubscribeCustomEventBattleBegin(bool subscribe, object customData)
        {
            if (subscribe)
            {
                BuilderPrefightScreenController.ScreenController.OnBattleBegin -= OnBattleBeginHandler;
                BuilderPrefightScreenController.ScreenController.OnBattleBegin += OnBattleBeginHandler;
            }
            else
            {
                BuilderPrefightScreenController.ScreenController.OnBattleBegin -= OnBattleBeginHandler;

                // On unsubscribe, customData must be a boxed int, or the cast throws. A value of 0
                // also hides the graphic mask and pointer. Any other value leaves them visible. In
                // both cases the screen input mask is turned on afterwards.
                if ((int)customData == 0)
                {
                    _tutorialScreenView.DisableGraphicMask();
                    _tutorialScreenView.DisablePointer();
                }

                _tutorialScreenView.ActivateScreenInputMask();
            }

        }

        private void SubscribeCustomEventPrefight(bool subscribe, object customData)
        {
            if (subscribe)
            {
                GameBuilderManager.Instance.OnPrefightActive -= OnPrefightActiveHandler;
                GameBuilderManager.Instance.OnPrefightActive += OnPrefightActiveHandler;
            }
            else
            {
                GameBuilderManager.Instance.OnPrefightActive -= OnPrefightActiveHandler;
            }
        }

        private void SubscribeCustomEventWinFirstBattle(bool subscribe, object customData)
        {
            if (subscribe)
            {
                GameBattleManager.Instance.OnBattleEndResult -= OnBattleWinResultHandler;
                GameBattleManager.Instance.OnBattleEndResult += OnBattleWinResultHandler;
            }
            else
            {
                GameBattleManager.Instance.OnBattleEndResult -= OnBattleWinResultHandler;
            }
        }

        private void SubcribeCustomEventDropHeroCardOnDeck(bool subscribe, object customData)
        {
            // The deck drop target comes from the heroes panel view. The cast yields null if that
            // view is some other type, and the next member access would then throw.
            BuilderPanelHeroesScreenView panelHeroes = (BuilderPanelHeroesScreenController.ScreenController.View as BuilderPanelHeroesScreenView);
            if (subscribe)
            {
                panelHeroes.DeckButtonControlInput1.OnDropEvent -= OnDropHeroCardOnDeck;
                panelHeroes.DeckButtonControlInput1.OnDropEvent += OnDropHeroCardOnDeck;
            }
            else
            {
                panelHeroes.DeckButtonControlInput1.OnDropEvent -= OnDropHeroCardOnDeck;
            }
        }

        private void SubscribeCustomEventStartBreakingTotem(bool subscribe, object customData)
        {
            // Removal happens unconditionally first, so the subscribe path still ends with one
            // registration, and the unsubscribe path needs no else branch.
            GameBuilderManager.Instance.OnStartBreakingTotem -= OnCloseRewardHandler;
            if (subscribe)
            {
                GameBuilderManager.Instance.OnStartBreakingTotem += OnCloseRewardHandler;
            }
        }

        private void SubscribeCustomEventCloseReward(bool subscribe, object customData)
        {
            GameBuilderManager.Instance.OnCloseReward -= OnCloseRewardHandler;
            if (subscribe)
            {
                GameBuilderManager.Instance.OnCloseReward += OnCloseRewardHandler;
            }
        }

        private void SubscribeCustomEventGachaAnimationStarted(bool subscribe, object customData)
        {
            if (subscribe)
            {
                BuilderGachaScreenController.ScreenController.OnGachaAnimationStarted -= OnGachaAnimationStartedHandler;
                BuilderGachaScreenController.ScreenController.OnGachaAnimationStarted += OnGachaAnimationStartedHandler;
            }
            else
            {
                BuilderGachaScreenController.ScreenController.OnGachaAnimationStarted -= OnGachaAnimationStartedHandler;
            }
        }

        private void SubscribeCustomEventGachaAnimationFinished(bool subscribe, object customData)
        {
            if (subscribe)
            {
                BuilderGachaScreenController.ScreenController.OnGachaAnimationFinished -= OnGachaAnimationFinishedHandler;
                BuilderGachaScreenController.ScreenController.OnGachaAnimationFinished += OnGachaAnimationFinishedHandler;
            }
            else
            {
                BuilderGachaScreenController.ScreenController.OnGachaAnimationFinished -= OnGachaAnimationFinishedHandler;
            }
        }

        private void SubscribeCustomEventPrestigeAnimationFinished(bool subscribe, object customData)
        {
            if (subscribe)
            {
                GameBuilderManager.Instance.OnPrestigeEndAnim -= OnPrestigeEndAnimationHandler;
                GameBuilderManager.Instance.OnPrestigeEndAnim += OnPrestigeEndAnimationHandler;
            }
            else
            {
                GameBuilderManager.Instance.OnPrestigeEndAnim -= OnPrestigeEndAnimationHandler;
            }
        }

        /// <summary>
        /// Ignores customData and reports only the user's pending-reward flag.
        /// </summary>
        private bool CheckRewardToGive(object customData)
        {
            return UserManager.Instance.GiveReward;
        }
    #endregion Subscribe Custom Event Methods

        #region Custom Event Methods
        /// <summary>
        /// Only the two normal-battle states react here. In every other state the battle start is
        /// ignored.
        /// </summary>
        private void OnBattleBeginHandler(BuilderPrefightScreenController sender, EventArgs e)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1 || UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_2)
            {
                TutorialManager.Instance.NextStep(_tutorialNormalBattle);
            }
        }

        /// <summary>
        /// Normal battles and the hero tutorial share this event, and each advances its own
        /// timeline. Other states do nothing.
        /// </summary>
        private void OnPrefightActiveHandler(object sender, EventArgs e)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1 || UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_2)
            {
                TutorialManager.Instance.NextStep(_tutorialNormalBattle);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.USE_HERO)
            {
                TutorialManager.Instance.NextStep(_tutorialUseHero);
            }
        }

        /// <summary>
        /// Picks the orb target for the current orb stage, from 1 to 4. A tap in any other state is
        /// dropped without changing the counter.
        /// </summary>
        private void OnTapZoneHandler()
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.TAP_SWIPE_ORB_1)
            {
                TapZoneAddOrbs(TutorialData.Instance.TargetOrbsRecollected1);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.TAP_SWIPE_ORB_2)
            {
                TapZoneAddOrbs(TutorialData.Instance.TargetOrbsRecollected2);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.TAP_SWIPE_ORB_3)
            {
                TapZoneAddOrbs(TutorialData.Instance.TargetOrbsRecollected3);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.TAP_SWIPE_ORB_4)
            {
                TapZoneAddOrbs(TutorialData.Instance.TargetOrbsRecollected4);
            }
        }

        /// <summary>
        /// _orbsRecollected is shared across taps and is not reset here. Once it reaches the
        /// target, the outer check stops further increments. For example, with target 5 and a count
        /// of 4, one tap makes it 5, shows "5/5" and completes the step. A sixth tap then fails the
        /// check and does nothing.
        /// </summary>
        private void TapZoneAddOrbs(int targetOrbsRecollected)
        {
            if (_orbsRecollected < targetOrbsRecollected)
            {
                _orbsRecollected++;

                _tutorialScreenView.OrbRecollectionText.text = _orbsRecollected.ToString() + "/" + targetOrbsRecollected.ToString();

                // Completion tears down the tap guidance before advancing: it stops the feedback
                // coroutine, hides the pointer, small text and temple mask, and plays the check
                // animation. NextStep is last, so the next step starts on a cleared screen.
                if (_orbsRecollected >= targetOrbsRecollected)
                {
                    EndTapFeedback();
                    _tutorialScreenView.DisablePointer();
                    _tutorialScreenView.DeactivateSmallInfoText();
                    BuilderScreenController.ScreenController.DesativateTempleMask();
                    _tutorialScreenView.AnimationCompleteStep(_tutorialScreenView.OrbRecollectionContainer.GetComponent<CanvasGroup>(), _tutorialScreenView.OrbRecollectionCheck.GetComponent<Graphic>());
                    TutorialManager.Instance.NextStep(_tutorialTapSwipeOrb);
                }
            }
        }

        /// <summary>
        /// The end of the intro clouds advances the first-win, normal-battle or hero-use timeline,
        /// depending on the state.
        /// </summary>
        private void OnIniCloudsEndedHandler(object sender, EventArgs e)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.WIN_FIRST_BATTLE)
            {
                TutorialManager.Instance.NextStep(_tutorialWinFirstBattle);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1 || UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_2)
            {
                TutorialManager.Instance.NextStep(_tutorialNormalBattle);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.USE_HERO)
            {
                TutorialManager.Instance.NextStep(_tutorialUseHero);
            }
        }

        private void OnTapGenerateBuildingHandler()
        {
            // Only the four recruit stages count taps on the generating building.
            if (UserManager.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_1 || UserManager.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_2
                || UserManager.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_3 || UserManager.Instance.CurrentTutorial == TutorialState.RECRUIT_UNITS_4)
            {
                TapGenerateBuilding(GetTargetRecruitUnits(UserManager.Instance.CurrentTutorial));
            }
        }

        /// <summary>
        /// Maps each recruit stage to its configured target. Any other state returns 0, but the
        /// caller only passes recruit states.
        /// </summary>
        private int GetTargetRecruitUnits(TutorialState tutorial)
        {
            if (tutorial == TutorialState.RECRUIT_UNITS_1)
            {
                return TutorialData.Instance.TargetRecruitUnits1;
            }
            else if (tutorial == TutorialState.RECRUIT_UNITS_2)
            {
                return TutorialData.Instance.TargetRecruitUnits2;
            }
            else if (tutorial == TutorialState.RECRUIT_UNITS_3)
            {
                return TutorialData.Instance.TargetRecruitUnits3;
            }
            else if (tutorial == TutorialState.RECRUIT_UNITS_4)
            {
                return TutorialData.Instance.TargetRecruitUnits4;
            }
            return 0;
        }

        private void TapGenerateBuilding(int target)
        {
            // The displayed count is clamped to the range 0 to target, so overshoot never shows as
            // more than the goal. For example, with Strength 12 and target 10 the text is "10/10"
            // and the step advances. With Strength -3 it shows "0/10".
            _tutorialScreenView.RecruitUnitsText.text = Mathf.Clamp(UserManager.Instance.Strength, 0, target).ToString() + "/" + target.ToString();
            // Progress uses the user's current Strength rather than a local counter, so strength
            // gained elsewhere also counts toward the target.
            if (UserManager.Instance.Strength >= target)
            {
                TutorialManager.Instance.NextStep(_tutorialRecruitUnits);
            }
        }

        /// <summary>
        /// The tap-to-fight button advances whichever battle-related tutorial is active. The
        /// branches mirror OnIniCloudsEndedHandler.
        /// </summary>
        private void OnTapToFightClickedHandler()
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.WIN_FIRST_BATTLE)
            {
                TutorialManager.Instance.NextStep(_tutorialWinFirstBattle);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1 || UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_2)
            {
                TutorialManager.Instance.NextStep(_tutorialNormalBattle);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.USE_HERO)
            {
                TutorialManager.Instance.NextStep(_tutorialUseHero);
            }
        }

        /// <summary>
        /// Losses are ignored, so the first-win and hero tutorials only advance after a battle is
        /// won.
        /// </summary>
        private void OnBattleWinResultHandler(GameBattleManager g, ClashOfClickers.Event.BattleEndResultEventArgs e)
        {
            if(e.BattleWin)
            {
                if (UserManager.Instance.CurrentTutorial == TutorialState.WIN_FIRST_BATTLE)
                {
                    TutorialManager.Instance.NextStep(_tutorialWinFirstBattle);
                }
                else if (UserManager.Instance.CurrentTutorial == TutorialState.USE_HERO)
                {
                    TutorialManager.Instance.NextStep(_tutorialUseHero);
                }
            }
        }

        /// <summary>
        /// Unlike the win-only handler, this one advances for any battle result. For normal battles
        /// it also hides the big info text first, so it does not carry into the next step.
        /// </summary>
        private void OnBattleEndResultHandler(GameBattleManager g, ClashOfClickers.Event.BattleEndResultEventArgs e)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_1 || UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_2)
            {
                _tutorialScreenView.DeactivateBigInfoText();
                TutorialManager.Instance.NextStep(_tutorialNormalBattle);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.USE_HERO)
            {
                TutorialManager.Instance.NextStep(_tutorialUseHero);
            }
        }

        /// <summary>
        /// Any drop on the first deck slot counts during the hero tutorial. The pointer data is not
        /// inspected.
        /// </summary>
        private void OnDropHeroCardOnDeck(IControlInput controlInput, PointerEventData eventData)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.USE_HERO)
            {
                TutorialManager.Instance.NextStep(_tutorialUseHero);
            }
        }

        /// <summary>
        /// Advances only the first-win totem timeline.
        /// </summary>
        private void OnStartBreakingTomtemHandler(object sender, EventArgs e)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.WIN_FIRST_BATTLE_TOTEM)
            {
                TutorialManager.Instance.NextStep(_tutorialWinFirstBattleTotem);
            }
        }

        /// <summary>
        /// The checks run in a fixed order. Named tutorial states come first, and then the
        /// free-tutorial flags are tried in this order: apples, potions, rarity, prestige, skill
        /// tree. Only the first match advances, so if two flags are set, only the earlier one's
        /// timeline moves.
        /// </summary>
        private void OnCloseRewardHandler(object sender, EventArgs e)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.WIN_FIRST_BATTLE_TOTEM)
            {
                TutorialManager.Instance.NextStep(_tutorialWinFirstBattleTotem);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_TOTEM_1 || UserManager.Instance.CurrentTutorial == TutorialState.NORMAL_BATTLE_TOTEM_2)
            {
                TutorialManager.Instance.NextStep(_tutorialNormalBattleTotem);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.UPGRADE_SHIP)
            {
                TutorialManager.Instance.NextStep(_tutorialUpgradeShip);
            }
            else if (UserManager.Instance.CurrentTutorial == TutorialState.WIN_FIRST_BATTLE)
            {
                TutorialManager.Instance.NextStep(_tutorialWinFirstBattle);
            }
            else if(UserManager.Instance.CurrentTutorial == TutorialState.USE_HERO)
            {
                TutorialManager.Instance.NextStep(_tutorialUseHero); 
            }
            else if(_runningFreeTutorialApples)
            {
                TutorialManager.Instance.NextStep(_tutorialFreeApples);
            }
            else if (_runningFreeTutorialPotions)
            {
                TutorialManager.Instance.NextStep(_tutorialFreePotions);
            }
            else if (_runningFreeTutorialRarity)
            {
                TutorialManager.Instance.NextStep(_tutorialFreeRankUp);
            }
            else if (_runningFreeTutorialPrestige)
            {
                TutorialManager.Instance.NextStep(_tutorialFreePrestige);
            }
            else if (_runningFreeTutorialSkillTree)
            {
                TutorialManager.Instance.NextStep(_tutorialFreeSkillTree);
            }
        }

        /// <summary>
        /// The gacha tutorial advances both when the animation starts and when it finishes, so its
        /// timeline expects two steps around one pull.
        /// </summary>
        private void OnGachaAnimationStartedHandler(object sender, EventArgs e)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.GACHA)
            {
                TutorialManager.Instance.NextStep(_tutorialGacha);
            }
        }

        /// <summary>
        /// Outside the gacha tutorial, the end of the gacha animation advances the free prestige
        /// timeline instead.
        /// </summary>
        private void OnGachaAnimationFinishedHandler(object sender, EventArgs e)
        {
            if (UserManager.Instance.CurrentTutorial == TutorialState.GACHA)
            {
                TutorialManager.Instance.NextStep(_tutorialGacha);
            }
            else
            {
                TutorialManager.Instance.NextStep(_tutorialFreePrestige);
            }
        }

        /// <summary>
        /// Advances the free prestige timeline without checking the tutorial state or any flag.
        /// </summary>
        private void OnPrestigeEndAnimationHandler(object sender, EventArgs e)
        {
            TutorialManager.Instance.NextStep(_tutorialFreePrestige);
        }
        #endregion Custom Event Methods

        /// <summary>
        /// Only one feedback coroutine runs at a time, because any running one is stopped before
        /// the new one is stored. handOffset, handAangle and isInfoTextSmall have defaults, so
        /// callers may omit them.
        /// </summary>
        private void StartTapFeedback(TutorialTimeline tutorial, ConditionCallback condition, float tapWait, string notTappingText, float textOffset, float handOffset = 0, float handAangle = 0, bool isInfoTextSmall = false)
        {
            if (_tapFeedbackCoroutine != null)
            {
                StopCoroutine(_tapFeedbackCoroutine);
            }

            _tapFeedbackCoroutine = StartCoroutine(TapFeedbackUpdate(tutorial, condition, tapWait, notTappingText, textOffset, handOffset, handAangle, isInfoTextSmall));
            // The tap counter is zeroed after StartCoroutine. In Unity, StartCoroutine runs the
            // coroutine body up to its first yield immediately, so this reset lands after that
            // first segment.
            _tapFeedbackTimesCounter = 0;
        }

        /// <summary>
        /// The reference is cleared after stopping, so a later StartTapFeedback does not stop an
        /// old handle. The big info text and pointer are hidden even when no coroutine was running.
        /// </summary>
        private void EndTapFeedback()
        {
            if (_tapFeedbackCoroutine != null)
            {
                StopCoroutine(_tapFeedbackCoroutine);
                _tapFeedbackCoroutine = null;
            }
            _tutorialScreenView.DeactivateBigInfoText();
            _tutorialScreenView.DisablePointer();
        }
    }
}
