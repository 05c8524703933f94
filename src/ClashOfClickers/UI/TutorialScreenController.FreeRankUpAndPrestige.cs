/*
 * Builds and starts two scripted tutorials on the tutorial screen: a free hero rank-up and a free
 * prestige run. Each run method creates a TutorialTimeline, appends steps to it and hands it to
 * TutorialManager.Instance.StartTutorial. Most steps highlight one control, wait for the player to
 * press it and remove the highlight. Code written directly in a method body runs once, while the
 * timeline is built, so controls, indices and card lookups are captured then. The lambdas run
 * later, as the steps play. The prestige tutorial picks its steps from the saved
 * TutorialProgress.Prestige value and can span two sessions, with part 1 advancing that value to
 * Part2.
 */
using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace ClashOfClickers.UI{
    public partial class TutorialScreenController : ScreenController{

        /// <summary>
        /// Builds the rank-up timeline for the hero whose id is heroToRankUpId and starts it. That
        /// id is used twice while building: to fetch the hero's card control, and as the argument
        /// to the three skill checks. The opening step turns on the free-purchase flags and locks
        /// the hero panel, and the closing step reverses each of these.
        /// </summary>
        private void RunTutorialFreeRankUp(int heroToRankUpId){
            // Both flags are set as soon as the method is called, before any step has played.
            RunningFreeTutorial = true;
            _runningFreeTutorialRarity = true;
            // The views are cast once, here, and the step lambdas below keep these references. If
            // a cast fails, the variable is null, and the first later member access on it throws
            // while the timeline is still being built.
            BuilderHUDMenuScreenView hudMenu = BuilderHUDMenuScreenController.ScreenController.View as BuilderHUDMenuScreenView;
            BuilderPanelHeroesScreenController pharosScreenController = BuilderPanelHeroesScreenController.ScreenController;
            BuilderPanelHeroesScreenView pharosScreen = pharosScreenController.View as BuilderPanelHeroesScreenView;
            BuilderHeroInfoScreenView heroInfoScreenView = BuilderHeroInfoScreenController.ScreenController.View as BuilderHeroInfoScreenView;
            // The timeline is stored in a field as well as started below, so other members of the
            // partial class can reach it while it runs.
            _tutorialFreeRankUp = new TutorialTimeline("FREE_RANKUP");

            // pause game off
            _tutorialFreeRankUp.AddTutorialStep(new TutorialStepExecute(a => {
                // Saving is switched off for the length of the tutorial, and the player data is
                // written once as the tutorial begins. The closing step switches saving back on.
                UserManager.Instance.ActiveSave = false;
                UserManager.Instance.SavePlayerData();
                AnalyticsManager.Instance.SendEventPostTutorial("RankUp", true);
                // Card dragging and removing are disabled so the hero panel stays as it is while
                // the tutorial points at controls by position.
                BuilderPanelHeroesScreenController.ScreenController.EnableCardDragging(false);
                BuilderPanelHeroesScreenController.ScreenController.EnableCardRemoving(false);
                // These flags stay true until the last step of this timeline sets them back to
                // false.
                HeroesManager.Instance.FreeBuySkillUpgrade = true;
                HeroesManager.Instance.FreeBuyAscend = true;
                return;
            }));

            AddSteps_WaitTotem(_tutorialFreeRankUp);

            // message
            AddSteps_ShowMessageTutorial(_tutorialFreeRankUp, TextsInGameData.Instance.TUTORIAL_CONTEXT_RANKUP_1, _tutorialScreenView.PosContextMsg_RANKUP_1);

            // mask heroes button
            {
                ControlInput input = hudMenu.ButtonHeroesControlInput;
                AddSteps_MaskControlInput(_tutorialFreeRankUp, input, _tutorialScreenView.PointerRadius_RankUp_01, _tutorialScreenView.PointerAngle_RankUp_01);
                AddSteps_WaitInput(_tutorialFreeRankUp, input);
                AddSteps_UnMask(_tutorialFreeRankUp);
            }

            // hide message
            AddSteps_HideMessageTutorial(_tutorialFreeRankUp);

            // block input
            _tutorialFreeRankUp.AddTutorialStep(new TutorialStepExecute(a => {
                // The full-screen input mask blocks every tap during the half-second wait and the
                // page change that follow. It is lifted at step 66, once the target card is
                // reachable.
                _tutorialScreenView.ActivateScreenInputMask();
                return;
            }));

            // The card's control is looked up now, while the timeline is built. The hero must
            // therefore already have a card on the heroes panel when this method is called.
            ControlInput heroInputToRankup = pharosScreen.GetHeroCardControlById(heroToRankUpId).CardControlInput;
            // select hero - show in info panel
            {
                // The highlight is placed on the card before the panel pages to it, and the page
                // change at 63 runs as a later step. The order of steps is: mask the card, wait
                // 0.5 s, go to the card's page, lift the input mask, then wait for the tap.
                AddSteps_MaskControlInput(_tutorialFreeRankUp, heroInputToRankup, _tutorialScreenView.PointerRadius_RankUp_02, _tutorialScreenView.PointerAngle_RankUp_02);
                _tutorialFreeRankUp.AddTutorialStep(new TutorialStepWaitSeconds(0.5f, true));
                _tutorialFreeRankUp.AddTutorialStep(new TutorialStepExecute(a => {
                    pharosScreenController.GoToPageThatContainsCardOfHeroWithId(heroToRankUpId);
                }));
                _tutorialFreeRankUp.AddTutorialStep(new TutorialStepExecute(a => {
                    _tutorialScreenView.DisableScreenInputMask();
                    return;
                }));
                AddSteps_WaitInput(_tutorialFreeRankUp, heroInputToRankup);
                AddSteps_UnMask(_tutorialFreeRankUp);
            }

            // tabs y cambio de botones de ascender segun la parte
            {
                // botones de skills
                {
                    // The tab button is taken by fixed index 2 of PageSelectButtons, so reordering
                    // the info panel's tabs changes which tab this step highlights.
                    ControlInput btsInput = heroInfoScreenView.PageSelectButtons[2].ControlInput;
                    AddSteps_MaskControlInput(_tutorialFreeRankUp, btsInput, _tutorialScreenView.PointerRadius_RankUp_03, _tutorialScreenView.PointerRadius_RankUp_03);
                    AddSteps_WaitInput(_tutorialFreeRankUp, btsInput);
                    AddSteps_UnMask(_tutorialFreeRankUp);

                    // Each of the three skill blocks is guarded by a check that receives
                    // heroToRankUpId and picks one of two labels. Here the choice is SKILL1 (run
                    // the skill 1 steps) or SKILL2CHECK (skip straight to the next check).
                    // Example: if only skill 2 qualifies, check 1 jumps to SKILL2CHECK, check 2
                    // falls into SKILL2, and its steps run on into SKILL3CHECK. Check 3 then jumps
                    // to ASCEND.
                    _tutorialFreeRankUp.AddTutorialStep(new TutorialStepGoToLabelConditional(CheckIfShouldBuySkill1, "SKILL1", "SKILL2CHECK", null, null, heroToRankUpId));
                    // The label has to be defined right after the conditional step, so that the
                    // "yes" branch simply continues into the skill 1 steps.
                    _tutorialFreeRankUp.DefineLabel("SKILL1");

                    // skill 1
                    {
                        ControlInput skillInput = heroInfoScreenView.SkillsButtons[0].ControlInput;
                        AddSteps_MaskControlInput(_tutorialFreeRankUp, skillInput, _tutorialScreenView.PointerRadius_RankUp_04, _tutorialScreenView.PointerAngle_RankUp_04);
                        AddSteps_WaitInput(_tutorialFreeRankUp, skillInput);
                        AddSteps_UnMask(_tutorialFreeRankUp);

                        // After each skill button comes the skill ascend button. All three skill
                        // blocks reuse the same AscendButtonSkill control and the RankUp_07
                        // pointer settings.
                        AddSteps_MaskControlInput(_tutorialFreeRankUp, heroInfoScreenView.AscendButtonSkill.ControlInput, _tutorialScreenView.PointerRadius_RankUp_07, _tutorialScreenView.PointerRadius_RankUp_07);
                        AddSteps_WaitInput(_tutorialFreeRankUp, heroInfoScreenView.AscendButtonSkill.ControlInput);
                        AddSteps_UnMask(_tutorialFreeRankUp);

                    }
                    // This label is where a skipped skill 1 lands. A completed skill 1 block also
                    // reaches it by falling through.
                    _tutorialFreeRankUp.DefineLabel("SKILL2CHECK");

                    _tutorialFreeRankUp.AddTutorialStep(new TutorialStepGoToLabelConditional(CheckIfShouldBuySkill2, "SKILL2", "SKILL3CHECK", null, null, heroToRankUpId));
                    _tutorialFreeRankUp.DefineLabel("SKILL2");


                    // skill 2
                    {
                        ControlInput skillInput = heroInfoScreenView.SkillsButtons[1].ControlInput;
                        AddSteps_MaskControlInput(_tutorialFreeRankUp, skillInput, _tutorialScreenView.PointerRadius_RankUp_05, _tutorialScreenView.PointerAngle_RankUp_05);
                        AddSteps_WaitInput(_tutorialFreeRankUp, skillInput);
                        AddSteps_UnMask(_tutorialFreeRankUp);

                        AddSteps_MaskControlInput(_tutorialFreeRankUp, heroInfoScreenView.AscendButtonSkill.ControlInput, _tutorialScreenView.PointerRadius_RankUp_07, _tutorialScreenView.PointerRadius_RankUp_07);
                        AddSteps_WaitInput(_tutorialFreeRankUp, heroInfoScreenView.AscendButtonSkill.ControlInput);
                        AddSteps_UnMask(_tutorialFreeRankUp);

                    }


                    _tutorialFreeRankUp.DefineLabel("SKILL3CHECK");

                    // The last check's "no" target is ASCEND, so when none of the three skills
                    // qualify, the tutorial goes straight to the rarity ascend message.
                    _tutorialFreeRankUp.AddTutorialStep(new TutorialStepGoToLabelConditional(CheckIfShouldBuySkill3, "SKILL3", "ASCEND", null, null, heroToRankUpId));
                    _tutorialFreeRankUp.DefineLabel("SKILL3");

                    // skill 3
                    {
                        ControlInput skillInput = heroInfoScreenView.SkillsButtons[2].ControlInput;
                        AddSteps_MaskControlInput(_tutorialFreeRankUp, skillInput, _tutorialScreenView.PointerRadius_RankUp_06, _tutorialScreenView.PointerAngle_RankUp_06);
                        AddSteps_WaitInput(_tutorialFreeRankUp, skillInput);
                        AddSteps_UnMask(_tutorialFreeRankUp);

                        AddSteps_MaskControlInput(_tutorialFreeRankUp, heroInfoScreenView.AscendButtonSkill.ControlInput, _tutorialScreenView.PointerRadius_RankUp_07, _tutorialScreenView.PointerRadius_RankUp_07);
                        AddSteps_WaitInput(_tutorialFreeRankUp, heroInfoScreenView.AscendButtonSkill.ControlInput);
                        AddSteps_UnMask(_tutorialFreeRankUp);

                    }

                    // The ASCEND label comes before the message, so every path through the skill
                    // checks shows TUTORIAL_CONTEXT_RANKUP_2.
                    _tutorialFreeRankUp.DefineLabel("ASCEND");
                    // message
                    AddSteps_ShowMessageTutorial(_tutorialFreeRankUp, TextsInGameData.Instance.TUTORIAL_CONTEXT_RANKUP_2, _tutorialScreenView.PosContextMsg_RANKUP_2);
                }
            }

            // boton ascender

            {
                // The ascend button is AscendButtonRarity, a different control from the
                // AscendButtonSkill used in the skill blocks.
                ControlInput clickAscend = heroInfoScreenView.AscendButtonRarity.ControlInput;
                AddSteps_MaskControlInput(_tutorialFreeRankUp, clickAscend, _tutorialScreenView.PointerRadius_RankUp_07, _tutorialScreenView.PointerAngle_RankUp_07);
                AddSteps_WaitInput(_tutorialFreeRankUp, clickAscend);
                AddSteps_UnMask(_tutorialFreeRankUp);
            }

            // hide message
            AddSteps_HideMessageTutorial(_tutorialFreeRankUp);

            // clickar en aceptar
            {
                // The popup's accept control is read while the timeline is built, so the popup
                // object must already exist at that point, even though it is only shown later.
                ControlInput clickAcceptPopup = PopupsScreenController.HeroAscendPopup.AcceptControlInput;
                AddSteps_MaskControlInput(_tutorialFreeRankUp, clickAcceptPopup, _tutorialScreenView.PointerRadius_RankUp_07, _tutorialScreenView.PointerAngle_RankUp_07);
                AddSteps_WaitInput(_tutorialFreeRankUp, clickAcceptPopup);
                AddSteps_UnMask(_tutorialFreeRankUp);
            }

            // pause off
            _tutorialFreeRankUp.AddTutorialStep(new TutorialStepExecute(a => {
                UserManager.Instance.ActiveSave = true;
                // Slot 2 of CompletedFreeTutorials records that the rank-up tutorial has finished.
                // It is written in the same step that turns saving back on.
                UserManager.Instance.TutorialProgress.CompletedFreeTutorials[2] = true;
                AnalyticsManager.Instance.SendEventPostTutorial("RankUp", false);
                BuilderPanelHeroesScreenController.ScreenController.EnableCardDragging(true);
                BuilderPanelHeroesScreenController.ScreenController.EnableCardRemoving(true);
                HeroesManager.Instance.FreeBuySkillUpgrade = false;
                HeroesManager.Instance.FreeBuyAscend = false;
                return;
            }));

            TutorialManager.Instance.StartTutorial(_tutorialFreeRankUp);
        }

        /// <summary>
        /// Builds the prestige timeline from the saved progress and starts it. NoStarted adds part
        /// 1. Part2 adds part 2, but only while LastUpgradedHeroId is negative. Any other state,
        /// including Part2 with a non-negative LastUpgradedHeroId, adds a single step that restores
        /// saving, saves, marks slot 3 of CompletedFreeTutorials and sends the finish analytics
        /// event.
        /// </summary>
        private void RunTutorialFreePrestige(){
            RunningFreeTutorial = true;
            _runningFreeTutorialPrestige = true;

            _tutorialFreePrestige = new TutorialTimeline("FREE_PRESTIGE");

            // pause game off
            _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                // All seven buttons are allowed before the HUD visibility is refreshed. Because
                // this runs as the first step, whichever branch is chosen starts from the same HUD
                // state.
                ConfigAllowButtons(true, true, true, true, true, true, true);
                ConfigHUDButtonsVisibility();
                BuilderHUDScreenController.ScreenController.ShowPanelLevelUpHeroesPopup(false);
                // As in the rank-up tutorial, saving is switched off after the HUD setup. Only the
                // completion branch below turns it back on.
                UserManager.Instance.ActiveSave = false;
                UserManager.Instance.SavePlayerData();
                return;
            }));

            // The branch is chosen while the timeline is built. A progress change made later by
            // part 1's last step therefore only affects the next call to this method.
            if(UserManager.Instance.TutorialProgress.Prestige == TutorialProgressClass.PrestigeProgress.NoStarted){
                _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                    // The start analytics event is sent only on the NoStarted path, so resuming at
                    // part 2 does not send it a second time.
                    AnalyticsManager.Instance.SendEventPostTutorial("Prestige", true);
                }));
                AddStepsPrestigePart1();
            }
            else if(UserManager.Instance.TutorialProgress.Prestige == TutorialProgressClass.PrestigeProgress.Part2 && UserManager.Instance.LastUpgradedHeroId < 0){
                AddStepsPrestigePart2();
            }
            else{
                _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                    UserManager.Instance.ActiveSave = true;
                    UserManager.Instance.SavePlayerData();
                    // Slot 3 of CompletedFreeTutorials records that the prestige tutorial has
                    // finished.
                    UserManager.Instance.TutorialProgress.CompletedFreeTutorials[3] = true;
                    AnalyticsManager.Instance.SendEventPostTutorial("Prestige", false);
                    return;
                }));
            }


            TutorialManager.Instance.StartTutorial(_tutorialFreePrestige);
        }

        /// <summary>
        /// Appends part 1 of the prestige tutorial to _tutorialFreePrestige. It runs: open the
        /// prestige panel, pay, confirm, wait for the prestige animation, then buy one free summon
        /// with a forced reward. At the end, progress is moved to Part2 and saved. The shop banner
        /// is located while the timeline is built, but the forced reward is chosen only when its
        /// step plays.
        /// </summary>
        private void AddStepsPrestigePart1(){
            BuilderHUDScreenView hud = BuilderHUDScreenController.ScreenController.View as BuilderHUDScreenView;
            BuilderHUDMenuScreenView hudMenu = BuilderHUDMenuScreenController.ScreenController.View as BuilderHUDMenuScreenView;
            BuilderShopMainScreenView shopMain = BuilderShopMainScreenController.ScreenController.View as BuilderShopMainScreenView;
            BuilderPanelPrestigeScreenView panelPrestige = BuilderPanelPrestigeScreenController.ScreenController.View as BuilderPanelPrestigeScreenView;
            BuilderPanelHeroesScreenView panelHeroes = BuilderPanelHeroesScreenController.ScreenController.View as BuilderPanelHeroesScreenView;
            BuilderGachaScreenView panelGacha = BuilderGachaScreenController.ScreenController.View as BuilderGachaScreenView;


            // TOTEM
            AddSteps_WaitTotem(_tutorialFreePrestige);

            _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                // The free single summon and the hidden summon-again buttons both stay in effect
                // until steps 331 and 344. As a result, exactly one free pull is reachable during
                // the tutorial.
                GachaManager.Instance.FreeBuyOneGacha = true;
                panelGacha.ShouldHideSummonAgainButtons = true;
            }));

            // mensaje
            AddSteps_ShowMessageTutorial(_tutorialFreePrestige, TextsInGameData.Instance.TUTORIAL_CONTEXT_16, _tutorialScreenView.PosContextMsg_16);

            // click boton menu pago
            {
                ControlInput btnMenuPago = hudMenu.ButtonPrestigeControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, btnMenuPago, _tutorialScreenView.PointerRadius_Prestige_1_01, _tutorialScreenView.PointerAngle_Prestige_1_01);
                AddSteps_WaitInput(_tutorialFreePrestige, btnMenuPago);
                AddSteps_UnMask(_tutorialFreePrestige);
            }

            // hide message
            AddSteps_HideMessageTutorial(_tutorialFreePrestige);

            // mensaje
            AddSteps_ShowMessageTutorial(_tutorialFreePrestige, TextsInGameData.Instance.TUTORIAL_CONTEXT_17, _tutorialScreenView.PosContextMsg_17);

            // click boton pagar
            {
                // DoPrestigeBtt is used directly as the ControlInput, unlike the other views,
                // whose controls are reached through a ControlInput property.
                ControlInput btnPagar = panelPrestige.DoPrestigeBtt;
                AddSteps_MaskControlInput(_tutorialFreePrestige, btnPagar, _tutorialScreenView.PointerRadius_Prestige_1_02, _tutorialScreenView.PointerAngle_Prestige_1_02);
                AddSteps_WaitInput(_tutorialFreePrestige, btnPagar);
                AddSteps_UnMask(_tutorialFreePrestige);
            }
            // hide message
            AddSteps_HideMessageTutorial(_tutorialFreePrestige);

            // clickar en aceptar
            {
                ControlInput clickAcceptPopup = PopupsScreenController.PrestigeConfirmationPopup.AcceptButtonControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, clickAcceptPopup, _tutorialScreenView.PointerRadius_Prestige_1_03, _tutorialScreenView.PointerAngle_Prestige_1_03);
                AddSteps_WaitInput(_tutorialFreePrestige, clickAcceptPopup);
                AddSteps_UnMask(_tutorialFreePrestige);
            }

            // esperar animacion
            _tutorialFreePrestige.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventPrestigeAnimationFinished));

            // mensaje
            AddSteps_ShowMessageTutorial(_tutorialFreePrestige, TextsInGameData.Instance.TUTORIAL_CONTEXT_18, _tutorialScreenView.PosContextMsg_18);

            // click continuar
            {
                ControlInput btnContinuarPaso1 = PopupsScreenController.PrestigeResultPopup.RunesButtonControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, btnContinuarPaso1, _tutorialScreenView.PointerRadius_Prestige_1_04, _tutorialScreenView.PointerAngle_Prestige_1_04);
                AddSteps_WaitInput(_tutorialFreePrestige, btnContinuarPaso1);
                AddSteps_UnMask(_tutorialFreePrestige);
            }

            // hide message
            AddSteps_HideMessageTutorial(_tutorialFreePrestige);

            // busco la posicion del banner del coc
            int gachaCount = EconomyManager.Instance.GetGachasCount();
            // The -1 sentinel also ends the loop, so the first gacha that uses the SOULS currency
            // wins.
            int cocBannerIndex = -1;
            for(int i = 0; i < gachaCount && cocBannerIndex < 0; ++i){
                if(EconomyManager.Instance.GetGacha(i).Currency == (int)GachaManager.GachaCurrency.SOULS)
                    cocBannerIndex = i;
            }
            // cocBannerIndex stays -1 when no gacha uses the SOULS currency, and GetChild(-1) then
            // throws while the timeline is still being built. The lookup also assumes the shop
            // rows sit in the same order as EconomyManager's gacha list.
            Transform cocBannerContainer = shopMain.GachaPanelContentTransform.GetChild(cocBannerIndex);
            // The row control and its Image both come from the same child transform. The Image is
            // passed to the mask at 319 so that the highlight covers the whole banner row, not
            // just the buy button.
            ShopGachaRowControl cocBannerControlInput = cocBannerContainer.GetComponent<ShopGachaRowControl>();
            Image cocBannerImage = cocBannerContainer.GetComponent<Image>();

            _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                // The reward is chosen as the step plays. It takes the first card in
                // SortedHeroCards at that moment and reads that hero's Type. The result is a HERO
                // reward of that type, with rarity 0 and a count of 1.
                int maxHeroAllowed = panelHeroes.SortedHeroCards[0].Id;
                int type = (int)UserManager.Instance.GetAllyHeroDataById(maxHeroAllowed).Type;
                DocGachaReward rewardDoc = new DocGachaReward();
                rewardDoc.GachaId = 0;
                rewardDoc.RewardId = 0;
                rewardDoc.Type = (int)GachaManager.GachaRewardType.HERO;
                rewardDoc.SubType = type;
                rewardDoc.Rarity = 0;
                rewardDoc.Count = 1;
                // SetNextReward queues the prepared document ahead of the summon. The player's tap
                // at 320 is what triggers the summon.
                GachaManager.Instance.SetNextReward(rewardDoc);
                return;
            }));
            // mensaje
            AddSteps_ShowMessageTutorial(_tutorialFreePrestige, TextsInGameData.Instance.TUTORIAL_CONTEXT_19, _tutorialScreenView.PosContextMsg_19);

            // click abre pregacha
            {
                ControlInput btnOpenGachaConfirm = cocBannerControlInput.BuyOneCocButton.ControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, btnOpenGachaConfirm, _tutorialScreenView.PointerRadius_Prestige_1_05, _tutorialScreenView.PointerAngle_Prestige_1_05, cocBannerImage);
                AddSteps_WaitInput(_tutorialFreePrestige, btnOpenGachaConfirm);
                AddSteps_UnMask(_tutorialFreePrestige);
            }
            // hide message
            AddSteps_HideMessageTutorial(_tutorialFreePrestige);

            // esperar animacion
            _tutorialFreePrestige.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventGachaAnimationFinished));

            // gacha deja de ser gratis
            _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                GachaManager.Instance.FreeBuyOneGacha = false;
            }));

            // click continuar
            {
                ControlInput btn_continue = panelGacha.ContinueControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, btn_continue, _tutorialScreenView.PointerRadius_Prestige_1_06, _tutorialScreenView.PointerAngle_Prestige_1_06);
                AddSteps_WaitInput(_tutorialFreePrestige, btn_continue);
                AddSteps_UnMask(_tutorialFreePrestige);
            }

            // send to part 2
            _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                panelGacha.ShouldHideSummonAgainButtons = false;
                // Closing the open menu returns the player to the HUD. Part 2 then starts from
                // there when the tutorial is run again.
                BuilderHUDMenuScreenController.ScreenController.CloseOpenMenu(true);
                // Setting Part2 and saving here is what lets the next RunTutorialFreePrestige call
                // choose AddStepsPrestigePart2.
                UserManager.Instance.TutorialProgress.Prestige = TutorialProgressClass.PrestigeProgress.Part2;
                UserManager.Instance.SavePlayerData();
            }));
        }

        /// <summary>
        /// Appends part 2 of the prestige tutorial. It guides the player through one free merge:
        /// open the heroes panel, open the first hero, go to the skills tab, pick the most recently
        /// added hero and confirm the merge. The merge confirmation prompt and card dragging are
        /// turned off for the length of the tutorial, and the last step turns them back on.
        /// </summary>
        private void AddStepsPrestigePart2(){
            BuilderHUDMenuScreenView hudMenu = BuilderHUDMenuScreenController.ScreenController.View as BuilderHUDMenuScreenView;
            BuilderPanelHeroesScreenView panelHeroes = BuilderPanelHeroesScreenController.ScreenController.View as BuilderPanelHeroesScreenView;
            BuilderHeroInfoScreenView heroInfoScreenView = BuilderHeroInfoScreenController.ScreenController.View as BuilderHeroInfoScreenView;

            _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                BuilderPanelHeroesScreenController.ScreenController.EnableCardDragging(false);
                // With the confirmation turned off, the merge button press at 429 completes the
                // merge without an extra popup that the tutorial would have to point at.
                BuilderHeroInfoScreenController.ScreenController.AskForBuyMergeConfirmation = false;
                HeroesManager.Instance.FreeBuyMerge = true;
                return;
            }));

            // message
            AddSteps_ShowMessageTutorial(_tutorialFreePrestige, TextsInGameData.Instance.TUTORIAL_CONTEXT_20, _tutorialScreenView.PosContextMsg_20);

            // mask heroes button
            {
                ControlInput input = hudMenu.ButtonHeroesControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, input, _tutorialScreenView.PointerRadius_Prestige_2_01, _tutorialScreenView.PointerAngle_Prestige_2_01);
                AddSteps_WaitInput(_tutorialFreePrestige, input);
                AddSteps_UnMask(_tutorialFreePrestige);
            }
            // hide message
            AddSteps_HideMessageTutorial(_tutorialFreePrestige);

            // click first hero
            {
                // The first card is chosen by its display order, at the time the timeline is
                // built.
                ControlInput clickFirsthero = panelHeroes.GetHeroCardControlByOrder(0).CardControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, clickFirsthero, _tutorialScreenView.PointerRadius_Prestige_2_02, _tutorialScreenView.PointerAngle_Prestige_2_02);
                AddSteps_WaitInput(_tutorialFreePrestige, clickFirsthero);
                AddSteps_UnMask(_tutorialFreePrestige);
            }

            // click skills tab
            {
                // Here the tab is index 1 of PageSelectButtons, while the rank-up tutorial uses
                // index 2. Each tutorial depends on its own fixed tab index.
                ControlInput clickSkillsControlInput = heroInfoScreenView.PageSelectButtons[1].ControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, clickSkillsControlInput, _tutorialScreenView.PointerRadius_Prestige_2_03, _tutorialScreenView.PointerAngle_Prestige_2_03);
                AddSteps_WaitInput(_tutorialFreePrestige, clickSkillsControlInput);
                AddSteps_UnMask(_tutorialFreePrestige);
            }

            // click all skills selection
            {
                // ScreenSelectButtons[0] is captured at build time. The message is shown before
                // the mask, so the player reads the explanation while this button is highlighted.
                ControlInput skillsSelectionControlInput = heroInfoScreenView.ScreenSelectButtons[0].ControlInput;
                // message
                AddSteps_ShowMessageTutorial(_tutorialFreePrestige, TextsInGameData.Instance.TUTORIAL_CONTEXT_21, _tutorialScreenView.PosContextMsg_21);

                AddSteps_MaskControlInput(_tutorialFreePrestige, skillsSelectionControlInput, _tutorialScreenView.PointerRadius_Prestige_2_04, _tutorialScreenView.PointerAngle_Prestige_2_04);
                AddSteps_WaitInput(_tutorialFreePrestige, skillsSelectionControlInput);
                AddSteps_UnMask(_tutorialFreePrestige);

                // hide message
                AddSteps_HideMessageTutorial(_tutorialFreePrestige);
            }

            // select last hero
            heroInfoScreenView.FocusContentOnCardOfHeroWithId(UserManager.Instance.LastAddedHeroId);
            {
                // The focus call just above runs immediately while the timeline is built, not as a
                // step. Both it and this lookup use LastAddedHeroId as it is at that moment, so
                // the card must already exist in the info view's list.
                ControlInput heroToSubmitInput = heroInfoScreenView.GetHeroCardControlById(UserManager.Instance.LastAddedHeroId).CardControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, heroToSubmitInput, _tutorialScreenView.PointerRadius_Prestige_2_05, _tutorialScreenView.PointerAngle_Prestige_2_05);
                AddSteps_WaitInput(_tutorialFreePrestige, heroToSubmitInput);
                AddSteps_UnMask(_tutorialFreePrestige);
            }
            // confirm select header
            {
                // The selection is confirmed before the merge button is shown. The merge step
                // below relies on the hero picked at 411.
                ControlInput confirmSelectHeroInput = heroInfoScreenView.ConfirmSelectHeroesButton.ControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, confirmSelectHeroInput, _tutorialScreenView.PointerRadius_Prestige_2_06, _tutorialScreenView.PointerAngle_Prestige_2_06);
                AddSteps_WaitInput(_tutorialFreePrestige, confirmSelectHeroInput);
                AddSteps_UnMask(_tutorialFreePrestige);
            }

            // clickar en boton merge
            {
                // message
                AddSteps_ShowMessageTutorial(_tutorialFreePrestige, TextsInGameData.Instance.TUTORIAL_CONTEXT_22, _tutorialScreenView.PosContextMsg_22);

                ControlInput clickMergeControlInput = heroInfoScreenView.MergeButton.ControlInput;
                AddSteps_MaskControlInput(_tutorialFreePrestige, clickMergeControlInput, _tutorialScreenView.PointerRadius_Prestige_2_07, _tutorialScreenView.PointerAngle_Prestige_2_07);
                // With FreeBuyMerge set at the start of part 2, pressing this button runs the
                // merge at no cost.
                AddSteps_WaitInput(_tutorialFreePrestige, clickMergeControlInput);
                AddSteps_UnMask(_tutorialFreePrestige);
                // hide message
                AddSteps_HideMessageTutorial(_tutorialFreePrestige);
            }

            _tutorialFreePrestige.AddTutorialStep(new TutorialStepExecute(a => {
                // This closing step resets the free merge and re-enables dragging. It does not
                // change TutorialProgress.Prestige, so the completion step in
                // RunTutorialFreePrestige runs only on a later call, and only once
                // LastUpgradedHeroId is no longer negative.
                HeroesManager.Instance.FreeBuyMerge = false;
                // This turns the confirmation flag back on, so after the tutorial the merge asks
                // for confirmation again.
                BuilderHeroInfoScreenController.ScreenController.AskForBuyMergeConfirmation = true;
                BuilderPanelHeroesScreenController.ScreenController.EnableCardDragging(true);
            }));
        }

    }
}
