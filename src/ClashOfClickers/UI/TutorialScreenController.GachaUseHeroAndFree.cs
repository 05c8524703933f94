/*
 * Builds and starts three tutorial timelines: a guided gacha summon, a walkthrough that puts a
 * hero in the deck and uses it in battle, and a loop that waits on pending free tutorials. Each
 * Run method captures screen views and locals, adds steps to a TutorialTimeline (code steps, event
 * waits, input waits, timers, labels and jumps), and only then passes it to
 * TutorialManager.StartTutorial. The step lambdas run after the method returns, so locals they
 * capture are read when the step executes, not when it is added. Flags such as FreeBuyOneGacha,
 * the shop row's confirmation and Time.timeScale are changed in one step and set back in a later
 * step of the same timeline. The helper at the end subscribes or removes free-tutorial handlers
 * according to saved progress and reports whether each tutorial is still pending.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using TaldeNor.UI;
using System;
using PluginsTemplate.Managers;

namespace ClashOfClickers.UI
{
	public partial class TutorialScreenController : ScreenController 
	{
		#region PUBLICS

		#region STARTING TUTORIALS
		/// <summary>
		/// Shows the player how to open the shop and buy one premium gacha for free. The first
		/// HARD1 gacha's next reward is forced to a rarity-1 hero, and every purchase flag the
		/// timeline changes is set back before it ends.
		/// </summary>
		public void RunTutorialGacha()
		{
			BuilderHUDMenuScreenView builderHUDMenuScreenView = BuilderHUDMenuScreenController.ScreenController.View as BuilderHUDMenuScreenView;
			BuilderShopMainScreenView builderShopMainScreenView = BuilderShopMainScreenController.ScreenController.View as BuilderShopMainScreenView;
			BuilderGachaScreenView builderGachaScreenView = BuilderGachaScreenController.ScreenController.View as BuilderGachaScreenView;
			int gachasCount = Singleton<EconomyManager>.Instance.GetGachasCount();
			int hardCurrencyGachaIndex = -1;
			// The loop also stops once an index is found, so the first match wins; for example,
			// with currencies [SOFT, HARD1, HARD1] the index is 1.
			for(int i = 0; i < gachasCount && hardCurrencyGachaIndex < 0; i++)
			{
				if(Singleton<EconomyManager>.Instance.GetGacha(i).Currency == (int) GachaManager.GachaCurrency.HARD1)
				{
					hardCurrencyGachaIndex = i;
				}
			}
			
			// Uses the economy's gacha index as the child index in the shop's gacha panel, so the
			// row order in that panel has to match the economy's gacha order.
			Transform gachaRowTransform = builderShopMainScreenView.GachaPanelContentTransform.GetChild(hardCurrencyGachaIndex);
			ShopGachaRowControl shopGachaRowControl = gachaRowTransform.GetComponent<ShopGachaRowControl>();
			// The row's own Image is passed later as the target for the pointing hand on the buy
			// step.
			Image gachaButtonHandPointTo = gachaRowTransform.GetComponent<Image>();

			_tutorialGacha = new TutorialTimeline(ClashOfClickers.Documents.User.TutorialState.GACHA.ToString());
			
			_tutorialGacha.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				ConfigAllowButtons(false, true, true, false, true, true, true);
				ConfigHUDButtonsVisibility();

				Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[]{true, true, true}, true);
				Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[]{false, false, false}, false);

				// These changes are undone later: FreeBuyOneGacha after the summon animation
				// finishes, and confirmation and summon-again visibility in the last step. Refresh
				// redraws the row so it shows the new state.
				shopGachaRowControl.AskForBuyConfirmation = false;
				Singleton<GachaManager>.Instance.FreeBuyOneGacha = true;
				builderGachaScreenView.ShouldHideSummonAgainButtons = true;
				shopGachaRowControl.Refresh();
			}, null));
			
			AddSteps_ShowMission( _tutorialGacha, Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_7, "0/1" );
			
			AddSteps_ShowMessageTutorial( _tutorialGacha, Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_14, _tutorialScreenView.PosContextMsg_14);
			AddSteps_MaskControlInput( _tutorialGacha, builderHUDMenuScreenView.ButtonShopControlInput, _tutorialScreenView.PointerRadius_19, _tutorialScreenView.PointerAngle_19);
			AddSteps_WaitInput( _tutorialGacha, builderHUDMenuScreenView.ButtonShopControlInput, "47", "Context_14");
			
			AddSteps_UnMask( _tutorialGacha );
			AddSteps_HideMessageTutorial( _tutorialGacha);
			
			// This step runs after the shop button is pressed and before the buy button is masked,
			// so the forced reward is already set when the player can first summon.
			_tutorialGacha.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				//force reward
				int randomRewardIndex = Singleton<GachaManager>.Instance.GetRandomRewardIndexFromGacha(hardCurrencyGachaIndex);
				// The reward is copied before it is edited, so setting Type, Rarity and Count does
				// not alter the economy's stored entry. It is then forced to one hero of rarity 1,
				// the hero that the USE_HERO step puts in the deck.
				DocGachaReward forcedReward = Singleton<EconomyManager>.Instance.GetGachaReward(hardCurrencyGachaIndex, randomRewardIndex).GetCopy();
				forcedReward.Type = (int)GachaManager.GachaRewardType.HERO;
				forcedReward.Rarity = 1;
				forcedReward.Count = 1;
				// Fields other than Type, Rarity and Count keep the values of the randomly picked
				// entry.
				Singleton<GachaManager>.Instance.SetNextReward(forcedReward);
			}, null));
			
			
			// The extra Image argument directs the pointer at the whole gacha row, while input is
			// limited to the buy-one button.
			AddSteps_MaskControlInput( _tutorialGacha, shopGachaRowControl.BuyOneCocButton.ControlInput, _tutorialScreenView.PointerRadius_20, _tutorialScreenView.PointerAngle_20, gachaButtonHandPointTo );
			AddSteps_WaitInput( _tutorialGacha, shopGachaRowControl.BuyOneCocButton.ControlInput, "48", "GACHAMenu");
			AddSteps_UnMask( _tutorialGacha );
			
			_tutorialGacha.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("49", "GACHAPREMIUM");
			}, null));
			// Waits for the gacha animation start event, so the analytics event in the next step
			// fires only after the summon has begun.
			_tutorialGacha.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventGachaAnimationStarted, null));
			_tutorialGacha.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("50", "GACHAAnimacion");
			}, null));

			// Waits for the animation to finish before the mission is marked done and the free
			// purchase is switched off.
			_tutorialGacha.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventGachaAnimationFinished, null));
			

			_tutorialGacha.AddTutorialStep(new TutorialStepExecute( (param) =>
			{
				_tutorialScreenView.SetMissionPanelResult("1/1");
				_tutorialScreenView.ShowCheckAndHideMissionPanel();

				// Turned off only after the animation ends, so the free summon the tutorial
				// granted is not blocked halfway.
				Singleton<GachaManager>.Instance.FreeBuyOneGacha = false;
			}, null));
			
			AddSteps_MaskControlInput( _tutorialGacha, builderGachaScreenView.ContinueControlInput, _tutorialScreenView.PointerRadius_22, _tutorialScreenView.PointerAngle_22);
			AddSteps_WaitInput( _tutorialGacha, builderGachaScreenView.ContinueControlInput, "51", "GACHA1Salir" );
			AddSteps_UnMask( _tutorialGacha );

			AddSteps_MaskControlInput( _tutorialGacha, builderShopMainScreenView.CloseButton.ControlInput, _tutorialScreenView.PointerRadius_23, _tutorialScreenView.PointerAngle_23);
			AddSteps_WaitInput( _tutorialGacha, builderShopMainScreenView.CloseButton.ControlInput, "52", "TXGACHA");
			AddSteps_UnMask( _tutorialGacha );
			
			// Runs after the shop is closed and puts the buy confirmation and summon-again buttons
			// back to normal for later purchases.
			_tutorialGacha.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				shopGachaRowControl.AskForBuyConfirmation = true;
				builderGachaScreenView.ShouldHideSummonAgainButtons = false;
				shopGachaRowControl.Refresh();
			}, null));
			
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialGacha);
		}

		/// <summary>
		/// Takes the player from the builder to the prefight screen, has them drag the first hero
		/// card into the deck, starts a battle, pauses it so they tap the hero button, and finally
		/// returns both builder and battle managers to Normal mode.
		/// </summary>
		public void RunTutorialUseHero()
		{
			BuilderHUDScreenView builderHUDScreenView = BuilderHUDScreenController.ScreenController.View as BuilderHUDScreenView;
			BattleHUDScreenView battleHUDScreenView = BattleHUDScreenController.ScreenController.View as BattleHUDScreenView;
			BuilderPrefightScreenView builderPrefightScreenView = BuilderPrefightScreenController.ScreenController.View as BuilderPrefightScreenView;
			BuilderPanelHeroesScreenView builderHeroesPanelView = BuilderPanelHeroesScreenController.ScreenController.View as BuilderPanelHeroesScreenView;
			
			// Stays null until the step after the deck button is pressed sets it; the drag step
			// right after reads it, so those two steps have to keep this order.
			ControlInput heroControlInput = null;
			
			_tutorialUseHero = new TutorialTimeline(ClashOfClickers.Documents.User.TutorialState.USE_HERO.ToString());
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute( (param) =>
			{
				ConfigAllowButtons(false, true, true, true, true, true, true);
				ConfigHUDButtonsVisibility();
			}, null));
			
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute( (param) =>
			{
				_tutorialScreenView.ActivateSmallInfoText( Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_GO_BATTLE, _tutorialScreenView.PosSmallInfo_GoBattle_3 );
			}, null));
			
			AddSteps_ShowMission(_tutorialUseHero, Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_8, "0/1" );

			AddSteps_MaskControlInput( _tutorialUseHero, builderHUDScreenView.FightButton, _tutorialScreenView.PointerRadius_24, _tutorialScreenView.PointerAngle_24);
			AddSteps_WaitInput(_tutorialUseHero, builderHUDScreenView.FightButton);
			AddSteps_UnMask( _tutorialUseHero );
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute( (param) =>
			{
				Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[]{true, true, true}, true);
				_tutorialScreenView.DeactivateSmallInfoText();
				// The input mask blocks the whole screen until the prefight event arrives, and the
				// step after that event lifts it.
				_tutorialScreenView.ActivateScreenInputMask();
			}, null));
			
			//- Esperamos que el jugador apriete la tecla en la que estamos suscritos
			//		1. El jugador debe estar mirando la pantalla del prefight para poder hablar
			_tutorialUseHero.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventPrefight, null));
			// Lifts the mask placed before the prefight wait, now that the prefight screen is in
			// front.
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute( (param) =>
			{
				_tutorialScreenView.DisableScreenInputMask();
			}, null));

			AddSteps_ShowMessageTutorial(_tutorialUseHero, Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_15, _tutorialScreenView.PosContextMsg_15);
			AddSteps_MaskControlInput( _tutorialUseHero, builderPrefightScreenView.DeckModifyControlInput, _tutorialScreenView.PointerRadius_25, _tutorialScreenView.PointerAngle_25);
			AddSteps_WaitInput(_tutorialUseHero, builderPrefightScreenView.DeckModifyControlInput, "57", "Context_15");
			AddSteps_HideMessageTutorial(_tutorialUseHero);
			AddSteps_UnMask( _tutorialUseHero );

			_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) => 
            {
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("58", "DragHero");
				_tutorialScreenView.ActivateScreenInputMask();
				// Card clicking is off while the drag is guided, so the card can only be dropped
				// onto the deck, and it is turned back on once the drop event arrives.
				BuilderPanelHeroesScreenController.ScreenController.EnableCardClicking(false);
				// The card is looked up when this step runs instead of when the timeline is built,
				// taking the first card in the panel's order.
				heroControlInput = builderHeroesPanelView.GetHeroCardControlByOrder(0).CardControlInput;
			}, null));
				_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) => 
	            {
					_tutorialScreenView.DisableScreenInputMask();
					// Shows a drag from the hero card to the first deck slot, and the mask follows
					// the card while it moves.
					_tutorialScreenView.DragBetweenControlInputs( heroControlInput, builderHeroesPanelView.DeckButtonControlInput1, _tutorialScreenView.PointerRadius_26, _tutorialScreenView.PointerAngle_26 );
					_tutorialScreenView.MaskControlInputAndFollow(heroControlInput);
				}, null));
			// Waits until the card has been dropped on the deck, and then clears the drag guide
			// and mask.
			_tutorialUseHero.AddTutorialStep(new TutorialStepCustomEvent(SubcribeCustomEventDropHeroCardOnDeck, null));
			_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) => 
            {
				_tutorialScreenView.DisableDragging();
				_tutorialScreenView.DisableGraphicMask();
				BuilderPanelHeroesScreenController.ScreenController.EnableCardClicking(true);
			}, null));
            
            AddSteps_MaskControlInput( _tutorialUseHero, builderHeroesPanelView.CloseButtonControlInput, _tutorialScreenView.PointerRadius_29, _tutorialScreenView.PointerAngle_29 );
            AddSteps_WaitInput( _tutorialUseHero, builderHeroesPanelView.CloseButtonControlInput, "59", "CloseDeck" );
            AddSteps_UnMask( _tutorialUseHero);
            
			_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) => 
            {
				_tutorialScreenView.SetMissionPanelResult("1/1");
				_tutorialScreenView.ShowCheckAndHideMissionPanel();
			}, null));
			
 			AddSteps_MaskControlInput( _tutorialUseHero, builderPrefightScreenView.BattleControlInput, _tutorialScreenView.PointerRadius_30, _tutorialScreenView.PointerAngle_30 );
 			AddSteps_WaitInput( _tutorialUseHero, builderPrefightScreenView.BattleControlInput, "60", "TBPrefight" );
			AddSteps_UnMask( _tutorialUseHero );
 			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute( (param) =>
			{
				// Blocks input during the move into battle. The step after the transition-end
				// event lifts the block and points at the tap target.
				_tutorialScreenView.ActivateScreenInputMask();
			}, null));
			_tutorialUseHero.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventBattleTransitionEnd, null));
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute( (param) =>
			{
				_tutorialScreenView.DisableScreenInputMask();
				_tutorialScreenView.PointControlInputAndFollow(_tutorialScreenView.TapHandPointTo, _tutorialScreenView.PointerRadius_31, _tutorialScreenView.PointerAngle_31);
			}, null));
			
			
			// Esperamos a que el jugador de un ataque
			_tutorialUseHero.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventBattleStartTap, null));

			_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) =>
            {
				_tutorialScreenView.DisablePointer();
				_tutorialScreenView.ActivateScreenInputMask();

				Singleton<AnalyticsManager>.Instance.SendEventTutorial("61", "TS");
            }, null ) );
			// Lets the battle run for two seconds after the first attack tap, and only then
			// freezes time.
			_tutorialUseHero.AddTutorialStep(new TutorialStepWaitSeconds(2.0f));

			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				// A timeScale of 0 stops scaled time, so the battle is paused while the player is
				// guided to the hero button. The step after that button is pressed sets it back to
				// 1.
				Time.timeScale = 0;
			}, null));
			_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) =>
			{
				_tutorialScreenView.ActivateSmallInfoText( Singleton<TextsInGameData>.Instance.TUTORIAL_MESSAGE_BATTLE_HERO, _tutorialScreenView.PosSmallInfo_BattleHero);
				_tutorialScreenView.ShowMissionPanel( Singleton<TextsInGameData>.Instance.TUTORIAL_MISSION_9, "0/1" );
				_tutorialScreenView.DisableScreenInputMask();				
			}, null));
			
			// Points at the first battle deck slot, the one the hero was dragged into before the
			// battle.
			AddSteps_MaskControlInput( _tutorialUseHero, battleHUDScreenView.BattleHeroDeckButton1.HeroButton.ControlInput, _tutorialScreenView.PointerRadius_32, _tutorialScreenView.PointerAngle_32, null);
			
			AddSteps_WaitInput( _tutorialUseHero, battleHUDScreenView.BattleHeroDeckButton1.HeroButton.ControlInput, "62", "UseHero" );
						
			AddSteps_UnMask( _tutorialUseHero );

			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute( (param) =>
			{
				Time.timeScale = 1;
				_tutorialScreenView.DeactivateSmallInfoText();
				_tutorialScreenView.SetMissionPanelResult("1/1");
				_tutorialScreenView.ShowCheckAndHideMissionPanel();
			}, null));
			
			// Waits for the battle to end before logging the win and deciding whether a reward is
			// shown.
			_tutorialUseHero.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventEndBattle, null));
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("63", "WinBattle_4" + AnalyticsManager.GetAnalyticsFPSString(true));
			}, null));
			
			// If CheckRewardToGive returns true, the timeline jumps to HABEMUS_REWARD, otherwise
			// to TE_JODES. The reward branch carries on into TE_JODES afterwards, so both paths
			// end with the same closing message.
			_tutorialUseHero.AddTutorialStep( new TutorialStepGoToLabelConditional(CheckRewardToGive, "HABEMUS_REWARD", "TE_JODES") );
			
			_tutorialUseHero.DefineLabel("HABEMUS_REWARD");
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("64", "TotemRewardStart_4");
			}, null));
			
			// Waits for the reward screen to close, then blocks input for one second before
			// handing control back.
			_tutorialUseHero.AddTutorialStep(new TutorialStepCustomEvent(SubscribeCustomEventCloseReward, null));
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("65", "TotemRewardEnd_4");
				_tutorialScreenView.ActivateScreenInputMask();
			}, null));
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepWaitSeconds(1.0f));
			
			_tutorialUseHero.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				_tutorialScreenView.DisableScreenInputMask();
			}, null));

			_tutorialUseHero.DefineLabel("TE_JODES");
			_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) =>
			{
				_tutorialScreenView.ActivateMessageTutorial( Singleton<TextsInGameData>.Instance.TUTORIAL_CONTEXT_16_1, _tutorialScreenView.PosContextMsg_16_1);
				_tutorialScreenView.ActivateBigInfoText( Singleton<TextsInGameData>.Instance.PLAYER_ACTION_TAP, _tutorialScreenView.PosBigInfo_7);
				_tutorialScreenView.ActivateScreenInputMask();
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("66", "Context_16");
			}, null));
			
			// hasta que el jugador clickee en la pantalla
			_tutorialUseHero.AddTutorialStep(new TutorialStepWaitControlInput( _tutorialScreenView.ScreenMask));
			
			_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) =>
            {
				_tutorialScreenView.DesactiveMessageTutorial();
				_tutorialScreenView.DeactivateBigInfoText();
				_tutorialScreenView.DisableScreenInputMask();

				// Turns the hard-currency "more" control back on once the closing message is
				// dismissed.
				builderHUDScreenView.ResourcesHCMoreControlInput.Enabled = true;
            }, null));
			
			_tutorialUseHero.AddTutorialStep( new TutorialStepExecute( (param) =>
            {
				Singleton<AnalyticsManager>.Instance.SendEventTutorial("67", "TheEnd");
				
				// Putting both managers in Normal mode is the last thing this timeline does and
				// ends the guided behaviour in builder and battle.
				Singleton<GameBuilderManager>.Instance.SetMode(GameBuilderManager.BuilderMode.Normal);
				Singleton<GameBattleManager>.Instance.SetMode(GameBattleManager.BattleMode.Normal);
			}, null));
			
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialUseHero);
		}

		/// <summary>
		/// Runs the free-play phase. It turns saving on, then loops: it counts free tutorials that
		/// are not yet completed, waits for a free tutorial to end while any are pending, and
		/// checks again until none are left.
		/// </summary>
		public void RunTutorialFree()
		{
			// Counts the tutorials still pending at the latest check; each check starts it at zero.
			int pendingTutorials = 0;
			
			_tutorialFree = new TutorialTimeline(ClashOfClickers.Documents.User.TutorialState.FREE_TIME.ToString());
			
			_tutorialFree.AddTutorialStep( new TutorialStepExecute((param) =>
			{
				// Saving is turned on here, at the start of the free-play phase.
				Singleton<UserManager>.Instance.ActiveSave = true;
				
				// The first argument to ConfigAllowButtons comes from whether the Prestige free
				// tutorial has been completed.
				bool showBuildButton = Singleton<UserManager>.Instance.TutorialProgress.CompletedFreeTutorials[(int)ClashOfClickers.Documents.User.FreeTutorials.Prestige];

				ConfigAllowButtons(showBuildButton, true, true, true, true, true, true);
				ConfigHUDButtonsVisibility();
				
				// flag that tells us if its time to run any of the free tutorials
				_firstCheckFreeTutorials = true;
				Singleton<GameBuilderManager>.Instance.AllowGenerationOnBuildings(new bool[]{true,true,true}, true);
			}, null));

			_tutorialFree.DefineLabel("CHECK_TUTORIALS");

			// Each check adds 1 when its tutorial is not completed and sets up that tutorial's
			// handlers. For example, if only Apples and RankUp are pending the count is 2, and the
			// timeline goes on to WAIT_FOR_TUTORIAL_END.
			_tutorialFree.AddTutorialStep(new TutorialStepExecute((param) =>
			{
				pendingTutorials = 0;
				pendingTutorials += CheckIfShouldListenFreeTutorialEvents(ClashOfClickers.Documents.User.FreeTutorials.Apples, CheckIfShouldRunTutorialFreeApples, CheckIfShouldRunTutorialFreeApples, CheckIfShouldRunTutorialFreeApples, null) ? 1 : 0;
				pendingTutorials += CheckIfShouldListenFreeTutorialEvents(ClashOfClickers.Documents.User.FreeTutorials.Potions, CheckIfShouldRunTutorialFreePotions, CheckIfShouldRunTutorialFreePotions, CheckIfShouldRunTutorialFreePotions, null) ? 1 : 0;
				// RankUp is the only tutorial here that also passes a handler for when the gacha
				// screen is deactivated.
				pendingTutorials += CheckIfShouldListenFreeTutorialEvents(ClashOfClickers.Documents.User.FreeTutorials.RankUp, CheckIfShouldRunTutorialFreeRankUp, CheckIfShouldRunTutorialFreeRankUp, CheckIfShouldRunTutorialFreeRankUp, CheckIfShouldRunTutorialFreeRankUp) ? 1 : 0;
				pendingTutorials += CheckIfShouldListenFreeTutorialEvents(ClashOfClickers.Documents.User.FreeTutorials.Prestige, CheckIfShouldRunTutorialFreePrestige, CheckIfShouldRunTutorialFreePrestige, CheckIfShouldRunTutorialFreePrestige, null) ? 1 : 0;
				pendingTutorials += CheckIfShouldListenFreeTutorialEvents(ClashOfClickers.Documents.User.FreeTutorials.SkillTree, CheckIfShouldRunTutorialFreeSkillTree, CheckIfShouldRunTutorialFreeSkillTree, CheckIfShouldRunTutorialFreeSkillTree, null) ? 1 : 0;

				// Cleared after the first pass, so the helper calls the first-check delegates
				// directly only once per run of this timeline.
				_firstCheckFreeTutorials = false;
			}, null));
			// When the count is 0 the timeline jumps to END; otherwise it waits for a free
			// tutorial to end.
			_tutorialFree.AddTutorialStep(new TutorialStepGoToLabelConditional((param) => { return pendingTutorials == 0; }, "END", "WAIT_FOR_TUTORIAL_END" ));
			
			_tutorialFree.DefineLabel("WAIT_FOR_TUTORIAL_END");
			_tutorialFree.AddTutorialStep( new TutorialStepCustomEvent( SubscribeCustomEventFreeTutorialEnd, null ));
			// Goes back to recount after each free tutorial ends, so the loop stops only when
			// every listed tutorial is completed.
			_tutorialFree.AddTutorialStep( new TutorialStepGoToLabel( "CHECK_TUTORIALS" )); 
			
			_tutorialFree.DefineLabel("END");

			_tutorialFree.AddTutorialStep(new TutorialStepExecute((param) =>
			{
			}, null));
			
			Singleton<TutorialManager>.Instance.StartTutorial(_tutorialFree);
		}
		#endregion

		#region HELP METHODS

			/// <summary>
			/// Returns true and subscribes the tutorial's trigger handlers if the free tutorial is
			/// not completed in saved progress; otherwise it removes the reward and builder
			/// handlers and returns false. On the first check it also calls firstCheckDelegate
			/// directly, so firstCheckDelegate has to be non-null whenever the tutorial is pending.
			/// </summary>
			private bool CheckIfShouldListenFreeTutorialEvents(ClashOfClickers.Documents.User.FreeTutorials freeTutorial,
			                                                  GameBuilderManager.CloseRewardEventHandler closeRewardDelegate,
			                                                  BuilderScreenController.BuilderScreenActivateEventHandler builderActivateDelegate,
			                                                  TutorialScreenController.FirstCheckFreeTutorialCallback firstCheckDelegate,
			                                                  BuilderGachaScreenController.GachaScreenDeactivateEventHandler gachaDeactivateDelegate
			                                                  )
			{
				
				
				if( !Singleton<UserManager>.Instance.TutorialProgress.CompletedFreeTutorials[(int)freeTutorial] ) 
				{
					// With a pending reward the tutorial hooks the reward-close event; otherwise
					// it hooks builder screen activation. On a given call only one of the two is
					// added.
					if( Singleton<UserManager>.Instance.GiveReward )
					{
						if(closeRewardDelegate != null)
						{
							// Removing before adding keeps a single copy of the handler in the
							// event, because the check step can run this many times over the loop.
							Singleton<GameBuilderManager>.Instance.OnCloseReward -= closeRewardDelegate;
							Singleton<GameBuilderManager>.Instance.OnCloseReward += closeRewardDelegate; 
						}
					}
					else
					{
						if(builderActivateDelegate != null)
						{
							BuilderScreenController.ScreenController.OnBuilderScreenActivate -= builderActivateDelegate;
							BuilderScreenController.ScreenController.OnBuilderScreenActivate += builderActivateDelegate; 
						}
					}
					
					if(gachaDeactivateDelegate != null)
					{
						BuilderGachaScreenController.ScreenController.OnGachaScreenDeactivate -= gachaDeactivateDelegate;
						BuilderGachaScreenController.ScreenController.OnGachaScreenDeactivate += gachaDeactivateDelegate;
					}
					
					
					
					if( _firstCheckFreeTutorials )
					{
						// Called synchronously with a null sender and empty args so the tutorial
						// can start right away and does not wait for the next event.
						firstCheckDelegate( null, EventArgs.Empty);
					}
					return true;
				}
				else
				{
					// Removing a handler that is not subscribed, or removing null, leaves a C#
					// event unchanged, so this cleanup also works on a tutorial that was never
					// hooked.
					Singleton<GameBuilderManager>.Instance.OnCloseReward -= closeRewardDelegate;
					BuilderScreenController.ScreenController.OnBuilderScreenActivate -= builderActivateDelegate;
				}
				return false;
			}

		#endregion
		#endregion
	}
}
