/*
 * Drives the builder screen through Play's command strings (tap, hold, wait, pause, resume,
 * screen) and checks each result against the managers' own formulas, so the expected figures come
 * from the game's data and not from fixed numbers. Each test seeds the save through the Play
 * constructor, most with 1000 orbs in Resource1. It then compares UserManager state, event
 * payloads and screen text before and after the commands. Because the managers are shared
 * singletons, every figure is read inside the using block after the start.
 */
using System;
using System.Collections.Generic;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using TaldeNor.DataTypes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 2-6, the builder, played through the player's commands on a save whose tutorial is done; and the rules
    // they rest on: the refund on disband, the offline minutes and their cap, the crow.
    public class BuilderJobsTests
    {
        /// <summary>
        /// This getter and the two below it read the singleton again on each access instead of
        /// caching it, so each use sees the instance that is current at that moment.
        /// </summary>
        private static UserManager User
        {
            get { return UserManager.Instance; }
        }

        private static EconomyManager Economy
        {
            get { return EconomyManager.Instance; }
        }

        private static GameBuilderManager Builder
        {
            get { return GameBuilderManager.Instance; }
        }

        [Fact]
        public void TotemTapGivesTheActiveGenerationAndABoughtUpgradeProducesEachSecond()
        {
            // The seeded 1000 orbs are there to pay for the upgrade bought further down.
            using (var play = new Play(user => user.ModifyResource1(1000)))
            {
                var orbs = User.Resource1;
                // The tap's expected gain is computed before the tap, from the level the combo
                // totem is at now.
                var tap = Economy.GetActiveResourceGeneration(Builder.ComboTotemResource1Multiplier(Builder.ComboTotemManager.ComboLv));
                play.Do("tap TapZone");
                Assert.Equal(orbs + tap, User.Resource1);

                // Opens the upgrades panel, buys row 0 (the #N suffix picks the Nth matching
                // control) and closes it. The last wait lets passive production run before the
                // counting starts.
                play.Do("tap buttonUpgradesControlInput", "wait 2", "tap upgradeRowPrefab(Clone)/upgradeBuyControlInput#0", "tap closeButtonControlInput", "wait 2");
                var payouts = new List<CocInt>();
                // Each passive payout raises OnVisualGenerationOrb with its amount, and the
                // handler collects them so they can be counted and compared. It is removed again
                // right after the wait.
                GameBuilderManager.VisualGenerationOrbEventHandler payout = payouts.Add;
                Builder.OnVisualGenerationOrb += payout;
                orbs = User.Resource1;
                play.Do("wait 10");
                Builder.OnVisualGenerationOrb -= payout;

                Assert.Empty(play.Errors);
                // Ten seconds of waiting gives one payout per second, and the range allows one
                // tick to fall outside the window.
                Assert.InRange(payouts.Count, 9, 10);
                // Passive payouts use the combo multiplier for level 0, not the tap's current
                // combo, and every payout must equal it.
                var second = Builder.GetPassiveResourceGeneration(Builder.ComboTotemResource1Multiplier(0));
                Assert.True(second > new CocInt(0));
                Assert.All(payouts, p => Assert.Equal(second, p));
                // Orbs rose by exactly the collected payouts: for example, 10 payouts of 5 add 50.
                Assert.Equal(orbs + second * (float)payouts.Count, User.Resource1);
            }
        }

        [Fact]
        public void RecruitedTroopsAreRemovedOneByOneAndDisbandedWithTheirOrbsBack()
        {
            using (var play = new Play(user => user.ModifyResource1(1000)))
            {
                var orbs = User.Resource1;
                // Every troop costs the building cost of the current level. Three A, one B and one
                // C make five troops, so orbs drop by cost × 5.
                var cost = Economy.GetBuildingCostAtCurrentLevel();
                play.Do("tap BuildingA", "wait 0.5", "tap BuildingA", "wait 0.5", "tap BuildingA", "wait 0.5", "tap BuildingB", "tap BuildingC", "wait 1");
                Assert.Equal(new[] { 3, 1, 1 }, new[] { User.UnitAAmount, User.UnitBAmount, User.UnitCAmount });
                Assert.Equal(orbs - cost * 5f, User.Resource1);

                // From the fight screen, removing one A refunds one troop, which leaves cost × 4
                // spent; the screen text must show the new count.
                var prefight = play.Do("tap fightButton", "wait 5", "tap removeUnitAButton", "wait 1", "screen");
                Assert.Equal(2, User.UnitAAmount);
                Assert.Contains("unitAAmount: 2", prefight);
                Assert.Equal(orbs - cost * 4f, User.Resource1);

                // Disbanding refunds every troop that is left, so orbs return to their starting
                // value and strength falls to 0.
                play.Do("tap disbandAllControlInput", "wait 1");

                Assert.Empty(play.Errors);
                Assert.Equal(new[] { 0, 0, 0 }, new[] { User.UnitAAmount, User.UnitBAmount, User.UnitCAmount });
                Assert.Equal(0, User.Strength);
                Assert.Equal(orbs, User.Resource1);
                Assert.Contains("unitCAmount: 0", play.Do("screen"));
            }
        }

        // A hold on a remove button takes troops away one each production interval, each refunded.
        [Fact]
        public void HoldingARemoveButtonRefundsEachTroopItTakes()
        {
            using (var play = new Play(user => user.ModifyResource1(1000)))
            {
                // Four B troops are recruited before the fight screen opens. Orbs and cost are
                // read only afterwards, so the sum below counts just the hold's refunds.
                play.Do("tap BuildingB", "wait 0.5", "tap BuildingB", "wait 0.5", "tap BuildingB", "wait 0.5", "tap BuildingB", "tap fightButton", "wait 5");
                var orbs = User.Resource1;
                var cost = Economy.GetBuildingCostAtCurrentLevel();

                // A 0.75 s hold takes between one and three troops, depending on where the
                // intervals fall. The refund is checked against the count that is left: 2 left
                // means 2 × cost came back.
                var prefight = play.Do("hold removeUnitBButton 0.75", "wait 1", "screen");

                Assert.Empty(play.Errors);
                Assert.InRange(User.UnitBAmount, 1, 3);
                Assert.Contains("unitBAmount: " + User.UnitBAmount, prefight);
                Assert.Equal(orbs + cost * (4f - User.UnitBAmount), User.Resource1);
            }
        }

        [Fact]
        public void UpgradeLevelsAreBoughtWithOrbsAndTheInfoPanelListsThePerks()
        {
            // Only 100 orbs are seeded, which as asserted below pays the first level of upgrade 1
            // but not the second.
            using (var play = new Play(user => user.ModifyResource1(100)))
            {
                var orbs = User.Resource1;
                var first = Economy.GetUpgradeLevelUpCost(1).Cost1;
                // Here #1 picks the second row's buy button, the one for upgrade index 1.
                play.Do("tap buttonUpgradesControlInput", "wait 2", "tap upgradeRowPrefab(Clone)/upgradeBuyControlInput#1");
                Assert.Equal(1, User.UpgradeResources.DataUpgradeResourcesList[1].Level);
                Assert.Equal(orbs - first, User.Resource1);

                // The cost is read again after the buy, so it is now the price of the next level.
                var second = Economy.GetUpgradeLevelUpCost(1).Cost1;
                Assert.True(second > User.Resource1);
                // A tap with too few orbs must change neither the level nor the orbs.
                play.Do("tap upgradeRowPrefab(Clone)/upgradeBuyControlInput#1");
                Assert.Equal(1, User.UpgradeResources.DataUpgradeResourcesList[1].Level);
                Assert.Equal(orbs - first, User.Resource1);

                var panel = play.Do("tap upgradeRowPrefab(Clone)/upgradeInfoButtonControlInput#1", "wait 1", "screen");

                Assert.Empty(play.Errors);
                // The info panel lists perk documents 5 to 9, and each line is a sign, the
                // modifier as a percentage and the perk's text. For example, a modifier of -0.1
                // reads "-10% " followed by the description.
                for (var perk = 0; perk < 5; perk++)
                {
                    var doc = Economy.GetUpgradePerks(5 + perk);
                    Assert.Contains("perksDescriptions: " + (doc.ModifierValue < 0 ? "-" : "+") + Mathf.Abs(doc.ModifierValue * 100) + "% "
                        + TextsInGameData.Instance.GetUpgradeOrsPerkDescription((int)doc.PerkType), panel);
                }
            }
        }

        // Every ship level-up is an evolve: with troops aboard, the disband popup refunds them at the cost before it.
        [Fact]
        public void AShipLevelUpWithTroopsDisbandsThemThroughThePopup()
        {
            using (var play = new Play(user => user.ModifyResource1(1000)))
            {
                // Three troops are aboard (two A and one C) before the ship panel opens.
                play.Do("tap BuildingA", "wait 0.5", "tap BuildingA", "tap BuildingC", "wait 1", "tap buttonShipControlInput", "wait 2");
                var orbs = User.Resource1;
                var level = User.Ship.CurrentLevel;
                // Refund and price are read before the level-up, so the refund uses the building
                // cost at the old level and the price is that of the ship's next level.
                var refund = Economy.GetBuildingCostAtCurrentLevel() * 3f;
                var price = Economy.GetShipCostAtNextLevel();

                // The upgrade tap itself levels the ship and disbands the troops, so orbs settle
                // at start + refund − price while the popup is still open.
                var popup = play.Do("tap buttonUpgrade", "wait 1", "screen");

                Assert.Equal(new[] { 0, 0, 0 }, new[] { User.UnitAAmount, User.UnitBAmount, User.UnitCAmount });
                Assert.Equal(level + 1, User.Ship.CurrentLevel);
                Assert.Equal(orbs + refund - price, User.Resource1);
                Assert.Contains("refundText: +" + refund.ToPrettyString(), popup);
                Assert.True(PopupsScreenController.DisbandPopup.IsShowing);

                // Accepting only closes the popup, since the refund was already paid.
                play.Do("tap acceptControlInput", "wait 1");

                Assert.Empty(play.Errors);
                Assert.False(PopupsScreenController.DisbandPopup.IsShowing);
            }
        }

        // The session ends on pause or quit: a start right after pays nothing, an hour away pays an hour.
        [Fact]
        public void OfflineEarningsCountFromWhenThePlayerLeft()
        {
            using (var play = new Play(user => user.ModifyResource1(1000)))
            {
                // Buys upgrade 0 straight through the economy call, without the panel.
                Economy.TryToBuyUpgradeLevelUpOrEvolve(0);
                // The session date, set five hours back, must be replaced by the pause: afterwards
                // it lies within 5 seconds of now.
                User.LastBuilderSessionDate = DateTime.Now.AddHours(-5);
                play.Do("wait 1", "pause");
                Assert.InRange((DateTime.Now - User.LastBuilderSessionDate).TotalSeconds, 0, 5);
                play.Do("resume");
                var orbs = User.Resource1;

                // The restart right after the pause finds almost no time away, so it shows no
                // popup and counts at most the minimum minutes.
                play.Restart();
                Assert.False(PopupsScreenController.OfflineEarningsPopup.IsShowing);
                Assert.InRange(User.MinutesOffline, 0, EconomyManager.GlobalParameters.MinMinutesOffline);

                // The session date is set one hour back, and the check is then called directly
                // with true.
                User.LastBuilderSessionDate = DateTime.Now.AddHours(-1);
                Builder.CheckForOfflineEarnings(true);
                play.Do("wait 1");
                // The range of 60 to 61 minutes covers the second waited plus the time the calls
                // take.
                Assert.InRange(User.MinutesOffline, 60, 61);
                var earnings = Builder.GetOfflineC1Earnings();
                // This is a lower bound: at least an hour of passive production at multiplier 1,
                // so 2 orbs per second would give at least 7200.
                Assert.True(earnings >= Builder.GetPassiveResourceGeneration(1f) * 3600f);
                Assert.Contains("resourceC1Text: " + earnings.ToPrettyString(2), play.Do("screen"));
                orbs = User.Resource1;
                var paid = new List<CocInt>();
                // The accept pays through OnBigOrbGeneration, which must fire once with exactly
                // the shown earnings.
                GameBuilderManager.BigOrbGenerationEventHandler pay = paid.Add;
                Builder.OnBigOrbGeneration += pay;
                play.Do("tap acceptButtonControlInput");
                Builder.OnBigOrbGeneration -= pay;

                Assert.Empty(play.Errors);
                Assert.Equal(new[] { earnings }, paid);
                // The passive production goes on meanwhile.
                Assert.True(User.Resource1 >= orbs + earnings);
                // After the payment the offline minutes go back to 0.
                Assert.Equal(0.0, User.MinutesOffline);
            }
        }

        [Fact]
        public void OfflineMinutesAreCappedByTheOfflineTimeModifier()
        {
            using (var play = new Play(user => user.ModifyResource1(1000)))
            {
                // The cap is MaxMinutesOffline raised by the offline-time modifier: 480 minutes
                // with a modifier of 0.25 gives 600.
                var cap = EconomyManager.GlobalParameters.MaxMinutesOffline * (1 + BehaviourModifiersManager.Instance.ResOfflineTimeModifierValue);

                // A time one minute under the cap counts as it is, with up to 0.1 minute of slack
                // for elapsed time; two days back is clamped to the cap exactly.
                User.LastBuilderSessionDate = DateTime.Now.AddMinutes(-cap + 1);
                Assert.InRange(Builder.GetOfflineMinutes(), cap - 1, cap - 0.9);
                User.LastBuilderSessionDate = DateTime.Now.AddDays(-2);
                Assert.Equal(cap, Builder.GetOfflineMinutes());
            }
        }

        // The crow comes a random while after the start, flies its path and gives the stage's share of reward on a tap.
        [Fact]
        public void TheCrowCanBeTappedForItsReward()
        {
            using (var play = new Play(user => user.SetStage(3)))
            {
                var crow = WaitForTheCrow(play);
                var gems = User.Resource2;
                // The reward is the stage's reward times the crow's share, raised by the minigame
                // modifier: 1000 × 0.1 × 1.2 gives 120.
                var reward = Economy.GetRewardForStage(3) * Economy.BuilderCrowReward.StageRewardPercentage;
                reward *= 1 + BehaviourModifiersManager.Instance.ResMinigameRewardModifierValue;

                play.Do("tap " + crow.name, "wait 1");

                Assert.Empty(play.Errors);
                // The share must be a true part of the reward, above 0 and below the whole stage
                // reward.
                Assert.True(reward > new CocInt(0) && reward < Economy.GetRewardForStage(3));
                Assert.Equal(gems + reward, User.Resource2);
                // The tapped crow's object is still there but inactive.
                Assert.False(crow.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void AnUntappedCrowFliesItsPathAwayWithNoReward()
        {
            using (var play = new Play(user => user.SetStage(3)))
            {
                var crow = WaitForTheCrow(play);
                var gems = User.Resource2;
                var crows = User.NumberCrows;
                // The start position is kept so that one second later a different x shows the crow
                // is moving.
                var start = crow.transform.position;

                play.Do("wait 1");
                Assert.True(crow.gameObject.activeInHierarchy);
                Assert.NotEqual(start.x, crow.transform.position.x);
                // Ten more seconds finish the path: the crow ends inactive, counts as one more
                // crow, and no Resource2 is given.
                play.Do("wait 10");

                Assert.Empty(play.Errors);
                Assert.False(crow.gameObject.activeInHierarchy);
                Assert.Equal(crows + 1, User.NumberCrows);
                Assert.Equal(gems, User.Resource2);
            }
        }

        // Shown once a prestige is done and the ship is more levels past the stage than the data's minimum.
        [Fact]
        public void AFastForwardChargesPaysAndShowsItsResult()
        {
            using (var play = new Play(user =>
            {
                // The orbs pay the fast forward. One prestige done and a ship level one past the
                // data's minimum distance make the button show.
                user.ModifyResource1(100000000);
                user.NumPrestigeDone = 1;
                user.Ship.CurrentLevel = EconomyManager.GlobalParameters.FastForwardMininumFactorEnemyLevelDistance + 1;
            }))
            {
                // The tap opens the confirmation, and the figures below are read while it is open,
                // before accepting.
                play.Do("tap fastForwardBtt", "wait 1");
                var orbs = User.Resource1;
                var gems = User.Resource2;
                // The amount charged is GetFastForwardCost(true); the false form is checked below
                // against the per-stage sum.
                var cost = Economy.GetFastForwardCost(true);
                var reward = Economy.GetFastForwardReward();
                var target = Economy.GetFastForwardTargetStage();
                Assert.True(target > 0);
                // Each stage up to the target costs the army at the building's cost one level past that stage.
                CocInt levels = 0;
                // For a target of 3, the building costs at levels 1, 2 and 3 are summed and then
                // multiplied by the army's unit count.
                for (var level = 1; level <= target; level++)
                {
                    Economy.CalculateBuildingCostAtLevel(level, out var atLevel);
                    levels += atLevel;
                }
                Assert.Equal(levels * (float)EconomyManager.GlobalParameters.PlayerArmyAmountUnits, Economy.GetFastForwardCost(false));

                // After six seconds the stage equals the target, cost and reward are settled, and
                // the result popup shows the next stage, target + 1.
                var screens = play.Do("tap acceptControlInput", "wait 6", "screen");

                Assert.Empty(play.Errors);
                Assert.Equal(target, User.Stage);
                Assert.Equal(orbs - cost, User.Resource1);
                Assert.Equal(gems + reward, User.Resource2);
                Assert.True(PopupsScreenController.ResultFastForwardPopup.IsShowing);
                Assert.Contains("rewardText: " + reward.ToPrettyString(), screens);
                Assert.Contains("currentStageText: " + (target + 1), screens);
                Assert.Contains("progressLevel2: " + (target + 1), screens);
            }
        }

        private static Crow WaitForTheCrow(Play play)
        {
            // Waits up to the crow's longest spawn time plus one second, fails if no crow
            // appeared, and then returns the crow it found.
            Assert.True(play.WaitFor(() => UnityEngine.Object.FindObjectOfType<Crow>() != null, Economy.BuilderCrowReward.MaxTimeInSeconds + 1));
            return UnityEngine.Object.FindObjectOfType<Crow>();
        }
    }
}
