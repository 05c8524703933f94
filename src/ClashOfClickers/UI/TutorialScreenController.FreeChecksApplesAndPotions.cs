/*
 * Decides when to start the optional free tutorials on the builder screens, and builds the
 * timelines for the apples and potions ones. Each CheckIfShouldRun handler returns early while its
 * tutorial is marked completed or a free tutorial is flagged as running, then looks for a hero or
 * state that fits. Only once a match is found does it unhook itself from the event its sender
 * raised and start its tutorial. The Run methods set the running flags, build a TutorialTimeline
 * of masked-pointer and wait-for-input steps, and pass it to TutorialManager. When a free timeline
 * finishes, OnFreeTutorialFinished clears the flags and advances _tutorialFree, except for an
 * unfinished prestige tutorial, which starts again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PluginsTemplate.Managers;
using ClashOfClickers;
using ClashOfClickers.Managers;
using static ClashOfClickers.Documents.User;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

namespace ClashOfClickers.UI
{
	public partial class TutorialScreenController : ScreenController
	{
		#region CUSTOM EVENTS

		/// <summary>
		/// Subscribing removes the handler before adding it, so subscribing twice still leaves one
		/// copy and the handler cannot run twice per finished timeline.
		/// </summary>
		private void SubscribeCustomEventFreeTutorialEnd (bool subscribe, System.Object customData)
		{
			if (subscribe) {
				TutorialManager.Instance.OnTutorialFinished	-= OnFreeTutorialFinished;
				TutorialManager.Instance.OnTutorialFinished	+= OnFreeTutorialFinished;
			}
			else {
				TutorialManager.Instance.OnTutorialFinished	-= OnFreeTutorialFinished;
			}
		}

		private void OnFreeTutorialFinished(TutorialTimeline timeline)
		{
			// TutorialManager raises OnTutorialFinished for every timeline, after taking it off
			// its running list. If the prestige timeline ends without marking Prestige completed,
			// the prestige tutorial is built and started again. Timelines not named in either
			// branch are ignored.
			if (timeline == _tutorialFreePrestige && !UserManager.Instance.TutorialProgress.CompletedFreeTutorials [(int)FreeTutorials.Prestige]) {
				RunTutorialFreePrestige ();
			}
			else if (timeline == _tutorialFreeApples || timeline == _tutorialFreePotions || timeline == _tutorialFreeRankUp || timeline == _tutorialFreePrestige || timeline == _tutorialFreeSkillTree) {
				RunningFreeTutorial				= false;
				_runningFreeTutorialApples		= false;
				_runningFreeTutorialPotions		= false;
				_runningFreeTutorialRarity		= false;
				_runningFreeTutorialPrestige	= false;
				_runningFreeTutorialSkillTree	= false;
				// NextStep only acts if _tutorialFree is still running and its current step waits
				// for a game event. Otherwise the call does nothing, so this is harmless when no
				// main free tutorial is waiting.
				TutorialManager.Instance.NextStep(_tutorialFree);
			}
		}

		private void CheckIfShouldRunTutorialFreeApples(System.Object sender, System.EventArgs e)
		{
			if (UserManager.Instance.TutorialProgress.CompletedFreeTutorials[(int)FreeTutorials.Apples] || _runningFreeTutorial)
				return;

			bool _foundDeadHero				= false;
			int _deadHeroId					= 0;
			// Picks the first deck slot, in array order, whose hero is not alive, skipping null
			// slots and negative ids. For example, with slots [null, 4 alive, 7 dead, 9 dead],
			// hero 7 is chosen. The loop still runs to the end, but the flag keeps later dead
			// heroes from replacing it.
			for (int i = 0; i < HeroesManager.Instance.DeckPlayerHeroes.Length; i++) {
				if (HeroesManager.Instance.DeckPlayerHeroes [i] != null && HeroesManager.Instance.DeckPlayerHeroes [i].HeroId >= 0) {
					if (!HeroesManager.Instance.IsHeroAlive (HeroesManager.Instance.DeckPlayerHeroes [i].HeroId) && _foundDeadHero == false) {
						_deadHeroId		= HeroesManager.Instance.DeckPlayerHeroes [i].HeroId;
						_foundDeadHero	= true;
					}
				}
			}

			if (!_foundDeadHero) {
				return;
			}

			// The handler unhooks only when a hero is found, and only from the event matching the
			// sender's type. With no dead hero it stays subscribed and checks again the next time
			// the event fires.
			if (sender is GameBuilderManager) {
				GameBuilderManager.Instance.OnCloseReward	-= CheckIfShouldRunTutorialFreeApples;
			}
			else if (sender is BuilderScreenController) {
				BuilderScreenController.ScreenController.OnBuilderScreenActivate -= CheckIfShouldRunTutorialFreeApples;
			}

			RunTutorialFreeApples (_deadHeroId);
		}

		private void CheckIfShouldRunTutorialFreePotions(System.Object sender, System.EventArgs e)
		{
			if (UserManager.Instance.TutorialProgress.CompletedFreeTutorials[(int)FreeTutorials.Potions] || _runningFreeTutorial)
				return;

			bool _foundWoundedHero				= false;
			int _woundedHeroId					= 0;
			for (int i = 0; i < HeroesManager.Instance.DeckPlayerHeroes.Length; i++) {
				// Only deck heroes are checked, and the first one found wins. Its Hp must be
				// strictly between 0.01 and 0.5: 0.3 qualifies, while 0.5 and 0 do not.
				if (HeroesManager.Instance.DeckPlayerHeroes [i] != null && HeroesManager.Instance.DeckPlayerHeroes [i].HeroId >= 0 && _foundWoundedHero == false) {
					HeroData _heroData = UserManager.Instance.GetAllyHeroDataById (HeroesManager.Instance.DeckPlayerHeroes [i].HeroId);
					if ( _heroData.Hp > 0.01f && _heroData.Hp < 0.5f) {
						_woundedHeroId		= _heroData.Id;
						_foundWoundedHero	= true;
					}
				}
			}

			if (!_foundWoundedHero) {
				return;
			}

			if (sender is GameBuilderManager) {
				GameBuilderManager.Instance.OnCloseReward	-= CheckIfShouldRunTutorialFreePotions;
			}
			else if (sender is BuilderScreenController) {
				BuilderScreenController.ScreenController.OnBuilderScreenActivate -= CheckIfShouldRunTutorialFreePotions;
			}

			RunTutorialFreePotions (_woundedHeroId);
		}


		private void CheckIfShouldRunTutorialFreeRankUp(System.Object sender, System.EventArgs e)
		{
			if (UserManager.Instance.TutorialProgress.CompletedFreeTutorials[(int)FreeTutorials.RankUp] || _runningFreeTutorial)
				return;

			bool _foundHeroCanRank					= false;
			int _canRankHeroId						= 0;
			// Unlike the apples and potions checks, this one scans every ally hero, not just the
			// deck, and stops at the first one CanRankUp accepts. Which hero is chosen among
			// several depends on the dictionary's enumeration order.
			Dictionary<int, HeroData>.Enumerator _allyHerosDataEnumerator = UserManager.Instance.GetAllyHeroDataEnumerator ();
			while (_allyHerosDataEnumerator.MoveNext () && !_foundHeroCanRank) {
				if (HeroesManager.Instance.CanRankUp (_allyHerosDataEnumerator.Current.Value.Id, null)) {
					_canRankHeroId		= _allyHerosDataEnumerator.Current.Value.Id;
					_foundHeroCanRank	= true;
				}
			}

			if (!_foundHeroCanRank) {
				return;
			}

			if (sender is GameBuilderManager) {
				GameBuilderManager.Instance.OnCloseReward	-= CheckIfShouldRunTutorialFreeRankUp;
			}
			else if (sender is BuilderScreenController) {
				BuilderScreenController.ScreenController.OnBuilderScreenActivate -= CheckIfShouldRunTutorialFreeRankUp;
			}
			else if (sender is BuilderGachaScreenController) {
				// Rank-up is the only check that can also be raised when the gacha screen closes,
				// so it has a third unhook branch.
				BuilderGachaScreenController.ScreenController.OnGachaScreenDeactivate -= CheckIfShouldRunTutorialFreeRankUp;
			}

			RunTutorialFreeRankUp (_canRankHeroId);
		}

		private void CheckIfShouldRunTutorialFreePrestige(System.Object sender, System.EventArgs e)
		{
			if (UserManager.Instance.TutorialProgress.CompletedFreeTutorials[(int)FreeTutorials.Prestige] || _runningFreeTutorial)
				return;

			// The tutorial goes ahead once the stage reaches StagePrestigeTutorial or the prestige
			// progress is at Part2. With a threshold of 5: stage 4 and Part2 proceeds, stage 4
			// with other progress returns, and stage 5 always proceeds.
			if (UserManager.Instance.Stage < TutorialData.Instance.StagePrestigeTutorial && UserManager.Instance.TutorialProgress.Prestige != TutorialProgressClass.PrestigeProgress.Part2)
				return;

			if (sender is GameBuilderManager) {
				GameBuilderManager.Instance.OnCloseReward	-= CheckIfShouldRunTutorialFreePrestige;
			}
			else if (sender is BuilderScreenController) {
				BuilderScreenController.ScreenController.OnBuilderScreenActivate -= CheckIfShouldRunTutorialFreePrestige;
			}

			RunTutorialFreePrestige ();
		}

		private void CheckIfShouldRunTutorialFreeSkillTree(System.Object sender, System.EventArgs e)
		{
			if (UserManager.Instance.TutorialProgress.CompletedFreeTutorials[(int)FreeTutorials.SkillTree] || _runningFreeTutorial)
				return;

			// If any meta skill past the tree's first node has been bought, a refund price above
			// zero means the player knows the skill tree. The tutorial is marked completed without
			// ever running.
			if (MetaSkillManager.Instance.GetPriceToRefund () > new CocInt (0L)) {
				UserManager.Instance.TutorialProgress.CompletedFreeTutorials [(int)FreeTutorials.SkillTree] = true;
				return;
			}

			CocInt _cost = MetaSkillManager.Instance.GetMetaSkillPriceAtLevel (TutorialData.Instance.BuyMetaSkill, 0);
			// At least one prestige is needed, and the points must be strictly greater than the
			// level-0 price of BuyMetaSkill. With a cost of 10, 10 points returns early and 11
			// points starts the tutorial.
			if (UserManager.Instance.NumPrestigeDone == 0 || UserManager.Instance.PrestigePoints <= _cost)
				return;

			if (sender is GameBuilderManager) {
				GameBuilderManager.Instance.OnCloseReward	-= CheckIfShouldRunTutorialFreeSkillTree;
			}
			else if (sender is BuilderScreenController) {
				BuilderScreenController.ScreenController.OnBuilderScreenActivate -= CheckIfShouldRunTutorialFreeSkillTree;
			}

			RunTutorialSkillTree ();
		}

		#endregion CUSTOM EVENTS


		#region TUTORIAL

		private void RunTutorialFreeApples(int deadHeroId)
		{
			RunningFreeTutorial			= true;
			_runningFreeTutorialApples	= true;
			BuilderHUDMenuScreenView _builderHUDMenuScreenView		= BuilderHUDMenuScreenController.ScreenController.View as BuilderHUDMenuScreenView;
			BuilderPanelHeroesScreenView _builderPanelHeroesScreen	= BuilderPanelHeroesScreenController.ScreenController.View as BuilderPanelHeroesScreenView;
			BuilderHeroInfoScreenView _builderHeroInfoScreenView	= BuilderHeroInfoScreenController.ScreenController.View as BuilderHeroInfoScreenView;
			// The views and the hero card control are looked up once, while the timeline is built.
			// Every later step points at these same objects, so the card for deadHeroId must
			// already exist in the heroes panel.
			ControlInput _heroCardControlInput						= _builderPanelHeroesScreen.GetHeroCardControlById (deadHeroId).CardControlInput;
				
			// A new timeline is made on each run. StartTutorial puts it on the manager's running
			// list, and its end reaches OnFreeTutorialFinished through OnTutorialFinished.
			_tutorialFreeApples		= new TutorialTimeline("FREE_APPLES");

			// Espero totem
			AddSteps_WaitTotem(_tutorialFreeApples);
            
			// This first step closes the level-up popup and turns ActiveSave off. It calls
			// SavePlayerData before granting the one tutorial apple. ActiveSave stays off until
			// the final step turns it back on.
			_tutorialFreeApples.AddTutorialStep(new TutorialStepExecute(delegate(object a) {
                BuilderHUDScreenController.ScreenController.ShowPanelLevelUpHeroesPopup(false);
				
                UserManager.Instance.ActiveSave	= false;
				UserManager.Instance.SavePlayerData(true);
				UserManager.Instance.ModifyIdunApples(1, "Tutorial");
				AnalyticsManager.Instance.SendEventPostTutorial("Apples", true);
			}, null));

			// Explicacion Idun's Apples
			AddSteps_ShowMessageTutorial (_tutorialFreeApples, TextsInGameData.Instance.TUTORIAL_CONTEXT_APPLE_1, _tutorialScreenView.PosContextMsg_APPLE_1);
			
			// Mostrar y hacer click en boton HERO
			AddSteps_MaskControlInput (_tutorialFreeApples, _builderHUDMenuScreenView.ButtonHeroesControlInput, _tutorialScreenView.PointerRadius_33, _tutorialScreenView.PointerAngle_33, null);
			// Each highlighted control is masked, then waited on, then unmasked. The message is
			// hidden before unmasking so it does not stay over the next screen.
			AddSteps_WaitInput (_tutorialFreeApples, _builderHUDMenuScreenView.ButtonHeroesControlInput, null, null);
			AddSteps_HideMessageTutorial (_tutorialFreeApples);
			AddSteps_UnMask (_tutorialFreeApples);

			// Desactivo temporalmente inputs
			_tutorialFreeApples.AddTutorialStep(new TutorialStepExecute(delegate(object a) {
				// The mask goes up in one step and comes down in the next, which also turns off
				// card dragging and removing. The dead hero's card can then only be tapped while
				// the pointer targets it.
				_tutorialScreenView.ActivateScreenInputMask ();
			}, null));
			_tutorialFreeApples.AddTutorialStep(new TutorialStepExecute(delegate(object a) {
				_tutorialScreenView.DisableScreenInputMask ();
				BuilderPanelHeroesScreenController.ScreenController.EnableCardDragging (false);
				BuilderPanelHeroesScreenController.ScreenController.EnableCardRemoving (false);
			}, null));
			
			// Mostrar y hacer click sobre personaje muerto
			AddSteps_MaskControlInput (_tutorialFreeApples, _heroCardControlInput, _tutorialScreenView.PointerRadius_34, _tutorialScreenView.PointerAngle_34, null);
			AddSteps_WaitInput (_tutorialFreeApples, _heroCardControlInput, null, null);
			AddSteps_UnMask (_tutorialFreeApples);

			// Mostrar y hacer click en boton USE APPLE
			AddSteps_MaskControlInput (_tutorialFreeApples, _builderHeroInfoScreenView.UseAppleButtonControlInput, _tutorialScreenView.PointerRadius_35, _tutorialScreenView.PointerAngle_35, null);
			AddSteps_WaitInput (_tutorialFreeApples, _builderHeroInfoScreenView.UseAppleButtonControlInput, null, null);
			AddSteps_UnMask (_tutorialFreeApples);

			// Explicacion que ahora hay que devolver
			AddSteps_ShowMessageTutorial (_tutorialFreeApples, TextsInGameData.Instance.TUTORIAL_CONTEXT_APPLE_2, _tutorialScreenView.PosContextMsg_APPLE_2);
			// The revive popup's apple button reuses pointer radius and angle 35 from the previous
			// button.
			AddSteps_MaskControlInput (_tutorialFreeApples, PopupsScreenController.ReviveHeroPopup.UseAppleButton, _tutorialScreenView.PointerRadius_35, _tutorialScreenView.PointerAngle_35, null);
			AddSteps_WaitInput (_tutorialFreeApples, PopupsScreenController.ReviveHeroPopup.UseAppleButton, null, null);
			AddSteps_UnMask (_tutorialFreeApples);
			AddSteps_HideMessageTutorial (_tutorialFreeApples);

			// Hecho
			_tutorialFreeApples.AddTutorialStep(new TutorialStepExecute(delegate(object a) {
				// The closing step turns saving back on, marks Apples completed and sends the end
				// analytics event, after the start event sent with true. It turns card dragging
				// and removing back on and grants 2 apples, so ModifyIdunApples is called with 1
				// and then 2 over a full run.
				UserManager.Instance.ActiveSave = true;
				UserManager.Instance.TutorialProgress.CompletedFreeTutorials[(int)FreeTutorials.Apples] = true;
				AnalyticsManager.Instance.SendEventPostTutorial("Apples", false);

				BuilderPanelHeroesScreenController.ScreenController.EnableCardDragging (true);
				BuilderPanelHeroesScreenController.ScreenController.EnableCardRemoving (true);
				UserManager.Instance.ModifyIdunApples(2, "Free");
			}, null));
			
			TutorialManager.Instance.StartTutorial (_tutorialFreeApples);
		}

		/// <summary>
		/// Mirrors RunTutorialFreeApples step for step, using the wounded hero's card, the heal
		/// button and the big potion button of the heal popup instead of the apple buttons.
		/// </summary>
		private void RunTutorialFreePotions(int woundedHeroId)
		{
			RunningFreeTutorial				= true;
			_runningFreeTutorialPotions		= true;
			BuilderHUDMenuScreenView _builderHUDMenuScreenView		= BuilderHUDMenuScreenController.ScreenController.View as BuilderHUDMenuScreenView;
			BuilderPanelHeroesScreenView _builderPanelHeroesScreen	= BuilderPanelHeroesScreenController.ScreenController.View as BuilderPanelHeroesScreenView;
			BuilderHeroInfoScreenView _builderHeroInfoScreenView	= BuilderHeroInfoScreenController.ScreenController.View as BuilderHeroInfoScreenView;
			ControlInput _heroCardControlInput						= _builderPanelHeroesScreen.GetHeroCardControlById (woundedHeroId).CardControlInput;

			_tutorialFreePotions		= new TutorialTimeline("FREE_POTIONS");

			// Espero totem
			AddSteps_WaitTotem(_tutorialFreePotions);
			
			_tutorialFreePotions.AddTutorialStep(new TutorialStepExecute(delegate(object a) {
				BuilderHUDScreenController.ScreenController.ShowPanelLevelUpHeroesPopup(false);

				UserManager.Instance.ActiveSave	= false;
				UserManager.Instance.SavePlayerData(true);
				// As with the apples, saving is turned off and a save call comes before the single
				// tutorial potion is granted.
				UserManager.Instance.ModifyLifePotionM(1, "Tutorial");
				AnalyticsManager.Instance.SendEventPostTutorial("Potions", true);
			}, null));
			
			// Explicacion Mead
			AddSteps_ShowMessageTutorial (_tutorialFreePotions, TextsInGameData.Instance.TUTORIAL_CONTEXT_MEAD_1, _tutorialScreenView.PosContextMsg_MEAD_1);
			
			// Mostrar y hacer click en boton HERO
			AddSteps_MaskControlInput (_tutorialFreePotions, _builderHUDMenuScreenView.ButtonHeroesControlInput, _tutorialScreenView.PointerRadius_33, _tutorialScreenView.PointerAngle_33, null);
			AddSteps_WaitInput (_tutorialFreePotions, _builderHUDMenuScreenView.ButtonHeroesControlInput, null, null);
			AddSteps_HideMessageTutorial (_tutorialFreePotions);
			AddSteps_UnMask (_tutorialFreePotions);

			// Desactivo temporalmente inputs
			_tutorialFreePotions.AddTutorialStep(new TutorialStepExecute(delegate(object a) {
				// As in the apples tutorial, the input mask covers one step. The following step
				// locks card dragging and removing so the wounded hero's card can only be tapped.
				_tutorialScreenView.ActivateScreenInputMask ();
			}, null));
			_tutorialFreePotions.AddTutorialStep(new TutorialStepExecute(delegate(object a) {
				_tutorialScreenView.DisableScreenInputMask ();
				BuilderPanelHeroesScreenController.ScreenController.EnableCardDragging (false);
				BuilderPanelHeroesScreenController.ScreenController.EnableCardRemoving (false);
			}, null));
			
			// Mostrar y hacer click sobre personaje herido
			AddSteps_MaskControlInput (_tutorialFreePotions, _heroCardControlInput, _tutorialScreenView.PointerRadius_34, _tutorialScreenView.PointerAngle_34, null);
			AddSteps_WaitInput (_tutorialFreePotions, _heroCardControlInput, null, null);
			AddSteps_UnMask (_tutorialFreePotions);

			// Mostrar y hacer click en boton USE POTION BIG
			AddSteps_MaskControlInput (_tutorialFreePotions, _builderHeroInfoScreenView.HealButtonControlInput, _tutorialScreenView.PointerRadius_35, _tutorialScreenView.PointerAngle_35, null);
			AddSteps_WaitInput (_tutorialFreePotions, _builderHeroInfoScreenView.HealButtonControlInput, null, null);
			AddSteps_UnMask (_tutorialFreePotions);

			// Explicacion que ahora hay que devolver
			AddSteps_ShowMessageTutorial (_tutorialFreePotions, TextsInGameData.Instance.TUTORIAL_CONTEXT_MEAD_2, _tutorialScreenView.PosContextMsg_MEAD_2);
			// The big potion button of the heal popup is masked with the same pointer radius and
			// angle as the heal button before it.
			AddSteps_MaskControlInput (_tutorialFreePotions, PopupsScreenController.HealHeroPopup.UseBigPotionButton, _tutorialScreenView.PointerRadius_35, _tutorialScreenView.PointerAngle_35, null);
			AddSteps_WaitInput (_tutorialFreePotions, PopupsScreenController.HealHeroPopup.UseBigPotionButton, null, null);
			AddSteps_UnMask (_tutorialFreePotions);
			AddSteps_HideMessageTutorial (_tutorialFreePotions);

			// Hecho
			_tutorialFreePotions.AddTutorialStep(new TutorialStepExecute(delegate(object a) {
				// Saving is turned back on and Potions is marked completed before 2 more potions
				// are granted. A full run calls ModifyLifePotionM with 1 and then 2.
				UserManager.Instance.ActiveSave = true;
				UserManager.Instance.TutorialProgress.CompletedFreeTutorials[(int)FreeTutorials.Potions] = true;
				AnalyticsManager.Instance.SendEventPostTutorial("Potions", false);

				BuilderPanelHeroesScreenController.ScreenController.EnableCardDragging (true);
				BuilderPanelHeroesScreenController.ScreenController.EnableCardRemoving (true);
				UserManager.Instance.ModifyLifePotionM(2, "Free");
			}, null));
			
			// Starting the timeline raises OnTutorialStart. Once its last step ends, the manager
			// removes it and raises OnTutorialFinished.
			TutorialManager.Instance.StartTutorial (_tutorialFreePotions);
		}

		#endregion TUTORIAL


		#region TUTORIAL UTILS

		private bool CheckIfShouldBuySkill1(System.Object customData)
		{
			// customData must be a boxed int hero id, since unboxing any other type throws
			// InvalidCastException. The three helpers differ only in the skill index passed, 0, 1
			// or 2.
			HeroData _heroData = UserManager.Instance.GetAllyHeroDataById ((int)customData);
			return HeroesManager.Instance.CanUpgradeSkill (_heroData, 0);
		}
		
		private bool CheckIfShouldBuySkill2(System.Object customData)
		{
			HeroData _heroData = UserManager.Instance.GetAllyHeroDataById ((int)customData);
			return HeroesManager.Instance.CanUpgradeSkill (_heroData, 1);
		}
		
		private bool CheckIfShouldBuySkill3(System.Object customData)
		{
			HeroData _heroData = UserManager.Instance.GetAllyHeroDataById ((int)customData);
			return HeroesManager.Instance.CanUpgradeSkill (_heroData, 2);
		}

		#endregion TUTORIAL UTILS
	}
}
