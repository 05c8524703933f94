/*
 * Drives the game through Play with the player's tap, wait and screen commands, or through its
 * managers directly, and checks the shop, timed deals, the merchant, prestige and the skill tree,
 * settings and notifications, achievements and the rate prompt. Each test builds its own save in
 * Play's setUp delegate, reads the expected amounts from EconomyManager's data, then compares the
 * user's resources and states after the commands. Some tests count log lines by hooking
 * Debug.logMessage around a single action and unhooking it before asserting. Several tests end by
 * asserting that play.Errors is empty, so any error or exception the game logs fails them. The
 * rate prompt tests call BackToBuilder, then Calm, before each check of the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlleTro;
using ClashOfClickers;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using PluginsTemplate.Managers;
using TaldeNor.DataTypes;
using TaldeNor.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 11, 12, 13 and 15: the shop, the merchant, prestige with the skill tree, settings with notifications; then
    // the rules they rest on.
    public class ShopPrestigeSettingsTests
    {
        /// <summary>
        /// Buys item 0 together with its running deal for gems, then checks that a gem pack and the
        /// starter pack are refused while the store reports nothing paid, and that a gem pack the
        /// store reports as paid grants its gems.
        /// </summary>
        [Fact]
        public void ShopSellsItemsAndARunningDealForGemsAndLeavesGemPacksAndTheStarterPackUnpaid()
        {
            // Gives 500 gems so that both payments can go through.
            using (var play = new Play(user =>
            {
                user.ModifyResource3Hard(500);
                // Starts item 0's deal a minute ago, so it is already running when the shop opens;
                // no other item's deal is set.
                user.ItemsExtraItemsFisrtEventDateSet[0] = true;
                user.ItemsExtraItemsNextEvent[0] = DateTime.Now.AddMinutes(-1);
            }))
            {
                var refusals = 0;
                // Counts the "Purchase Failed" log lines, one for each refused payment.
                Action<LogType, string> watch = (type, text) => refusals += text.Contains("Purchase Failed") ? 1 : 0;
                Debug.logMessage += watch;
                var apples = EconomyManager.Instance.GetShopItems(0);
                var gems = UserManager.Instance.Resource3Hard;

                // The screen dump of the items page is taken before buying, so the deal prices it
                // shows are the ones on offer.
                var items = play.Do("tap buttonShopControlInput", "wait 2", "tap pageSelectButtons#1", "wait 1", "screen");
                play.Do("tap payButton#0", "wait 1", "tap payDealButton#0", "wait 1");
                Assert.Contains("dealPriceItemsUnits: " + apples.DealPrice, items);
                // Item 1 has no deal running, so its deal price must not appear on the page.
                Assert.DoesNotContain("dealPriceItemsUnits: " + EconomyManager.Instance.GetShopItems(1).DealPrice, items);
                Assert.Equal(apples.Quantity + apples.DealQuantity, UserManager.Instance.IdunApples);
                // Both payments come out of the gems: the item's price and then the deal's price.
                Assert.Equal(gems - apples.Price - apples.DealPrice, UserManager.Instance.Resource3Hard);

                // Taps a gem pack that the store has not reported as paid, which is the first
                // refusal, and then closes the shop.
                play.Do("tap pageSelectButtons#2", "wait 1", "tap payButton#0", "wait 1", "tap closeButton", "wait 2");
                // The starter pack makes the second refusal; the count of 2 below requires both.
                play.Do("tap starterPackControlInput", "wait 1", "tap buyControlInput", "wait 1");
                Debug.logMessage -= watch;
                Assert.Equal(2, refusals);
                Assert.False(UserManager.Instance.HasStarterPack);
                Assert.Equal(gems - apples.Price - apples.DealPrice, UserManager.Instance.Resource3Hard);

                // A pack that the store says is paid for is granted once.
                Bridge.PaidProducts.Add(InAppsManager.Instance.GetProductID(0));
                // Reopens the shop, which was closed above, and taps the same pack after its
                // product id has been added to Bridge.PaidProducts.
                play.Do("tap buttonShopControlInput", "wait 2", "tap pageSelectButtons#2", "wait 1", "tap payButton#0", "wait 1");
                // Only the pack's plain Quantity is added, because no gem deal is set in this
                // save.
                Assert.Equal(gems - apples.Price - apples.DealPrice + EconomyManager.Instance.GetShopGems(0).Quantity, UserManager.Instance.Resource3Hard);
                Assert.Empty(play.Errors);
            }
        }

        /// <summary>
        /// Sets gem pack 2's deal to have begun a minute ago and item 0's deal to have begun 61
        /// minutes ago, and checks which deals are running after one second and what each paid pack
        /// grants.
        /// </summary>
        [Fact]
        public void ADealRunsItsMinutesThenWaitsItsCycleAndAGemPackPaidForDuringItsDealGivesTheExtraGems()
        {
            // Computed once, so the expected next event below is derived from the very value
            // stored in the save.
            var ended = DateTime.Now.AddMinutes(-61);
            using (var play = new Play(user =>
            {
                user.GemsExtraGemsFisrtEventDateSet[2] = true;
                user.GemsExtraGemsNextEvent[2] = DateTime.Now.AddMinutes(-1);
                user.ItemsExtraItemsFisrtEventDateSet[0] = true;
                user.ItemsExtraItemsNextEvent[0] = ended;
            }))
            {
                var pack = EconomyManager.Instance.GetShopGems(2);
                var item = EconomyManager.Instance.GetShopItems(0);
                var gems = UserManager.Instance.Resource3Hard;
                play.Do("wait 1");
                // Only pack 2 has its deal set, so pack 1 must not be active.
                Assert.True(EventManager.Instance.IsGemDealGemActive[2]);
                Assert.False(EventManager.Instance.IsGemDealGemActive[1]);
                Assert.False(EventManager.Instance.IsItemDealActive[0]);
                // Item 0's deal is no longer active, and its next event has moved on from the old
                // start by one duration plus one wait, not from now.
                Assert.Equal(ended.AddMinutes(item.DealDurationTime + item.DealWaitTime), UserManager.Instance.ItemsExtraItemsNextEvent[0]);

                Bridge.PaidProducts.Add(InAppsManager.Instance.GetProductID(2));
                // Both packs are bought directly through PurchasesManager, each one after its
                // product id is added to the paid list.
                PurchasesManager.Instance.TryPurchaseGems(2);
                Bridge.PaidProducts.Add(InAppsManager.Instance.GetProductID(1));
                PurchasesManager.Instance.TryPurchaseGems(1);
                // Pack 2 pays Quantity times (1 + DealGemExtraGemsPercent) because its deal is
                // running; pack 1, which has no deal, pays its plain Quantity.
                Assert.Equal(gems + pack.Quantity * (1f + pack.DealGemExtraGemsPercent) + EconomyManager.Instance.GetShopGems(1).Quantity, UserManager.Instance.Resource3Hard);
            }
        }

        /// <summary>
        /// Opens the merchant with one pending instant offer, collects it, then waits out the
        /// cooldown and checks that the ad opens a new offer in the matching pending list.
        /// </summary>
        [Fact]
        public void MerchantPaysAnOpenedOfferAndTheRewardedAdOpensTheNextOne()
        {
            // The pending lists hold indexes into EconomyManager.Instance.Offerings, not the
            // offerings themselves.
            using (var play = new Play(user => user.PendingInstantOfferings.Add(EconomyManager.Instance.Offerings.IndexOf(Offer("Gems")))))
            {
                var gems = UserManager.Instance.Resource3Hard;

                play.Do("tap Merchant", "wait 2", "tap openControlInput", "wait 1", "tap rewardControlInput", "wait 2", "tap rewardControlInput", "wait 1");
                // The merchant pays the offer's Val, cast to int, and not its doubled value.
                Assert.Equal(gems + (int)Offer("Gems").Val, UserManager.Instance.Resource3Hard);
                Assert.Empty(UserManager.Instance.PendingInstantOfferings);

                // A new offer each cooldown; the ad (the stand-in plays it to the end) opens it.
                play.Do("wait " + (EconomyManager.GlobalParameters.MerchantCooldownTime + 1f), "tap playAdControlInput", "wait 1");
                // Single throws unless exactly one merchant row is occupied, so an ad that opened
                // no offer, or more than one, fails here.
                var row = BuilderMerchantScreenController.ScreenController.BuilderMerchantScreenView.MerchantOccupiedRowsList.Single();
                // An offering whose Time is above zero is kept in the temporal list; any other
                // goes to the instant list.
                var pending = row.CurrentDocOfferingExtended.docOffering.Time > 0f ? UserManager.Instance.PendingTemporalOfferings : UserManager.Instance.PendingInstantOfferings;
                Assert.Equal(new[] { EconomyManager.Instance.Offerings.IndexOf(row.CurrentDocOfferingExtended.docOffering) }, pending);
                Assert.Contains("descriptionText", play.Do("screen"));
                Assert.Empty(play.Errors);
            }
        }

        /// <summary>
        /// Prestiges through the UI, then buys two nodes of the skill tree and refunds them for
        /// gems.
        /// </summary>
        [Fact]
        public void PrestigePaysItsPointsAndTheSkillTreeBuysAndRefunds()
        {
            using (var play = new Play(user =>
            {
                // With 10000 of the second resource and stage 8, the prestige is expected to pay
                // 100 points.
                user.ModifyResource2Total(10000);
                user.ModifyResource3Hard(500);
                user.SetStage(8);
            }))
            {
                // The points are read before the prestige, so this is what the prestige screen
                // offers.
                var points = PrestigeManager.Instance.GetPrestigePrestigePoints();
                var gems = UserManager.Instance.Resource3Hard;

                // The long wait lets the prestige sequence run to its end before the result is
                // confirmed.
                play.Do("tap buttonPrestigeControlInput", "wait 2", "tap doPrestigeBtt", "wait 1", "tap acceptButtonControlInput", "wait 8", "tap okButtonControlInput", "wait 2");
                Assert.Equal(new CocInt(100), points);
                Assert.Equal(points, UserManager.Instance.PrestigePoints);
                Assert.Equal(1, UserManager.Instance.NumPrestigeDone);
                // After a prestige the stage is set back to the one PrestigeManager reports.
                Assert.Equal(PrestigeManager.Instance.GetPrestigeStage(), UserManager.Instance.Stage);

                // The tree's first node and the one after it; a refund resets the second and pays its points back.
                var skill = MetaSkillManager.Instance.GetFirstMetaSkillAfterPowerUps();
                // The price is read before buying, while the node is still at level 0.
                var price = MetaSkillManager.Instance.GetMetaSkillPriceForNextLevel(skill);
                // The node taps are indexed by skill number, and the second node is taken to be
                // skill + 1.
                play.Do("tap buttonPrestigeControlInput", "wait 2", "tap skillTreeBtt", "wait 2", "tap metaSkillNodes/controlInput#" + skill, "tap buySkillControlInput", "wait 1",
                    "tap metaSkillNodes/controlInput#" + (skill + 1), "tap buySkillControlInput", "wait 1");
                Assert.Equal(new[] { 1, 1 }, new[] { UserManager.Instance.MetaSkillState[skill], UserManager.Instance.MetaSkillState[skill + 1] });
                // Both level 0 prices come out of the prestige points.
                Assert.Equal(points - price - MetaSkillManager.Instance.GetMetaSkillPriceAtLevel(skill + 1, 0), UserManager.Instance.PrestigePoints);

                // The refund price is read before the refund, because the refund changes the node
                // levels it depends on.
                var refund = MetaSkillManager.Instance.GetRefundPrice();
                var shown = play.Do("tap refundControlInput", "wait 1", "screen");
                play.Do("tap acceptButtonControlInput", "wait 1");
                Assert.Contains("refundPopupPriceText: " + refund, shown);
                // The refund is paid in gems, and the screen showed that same amount.
                Assert.Equal(gems - refund, UserManager.Instance.Resource3Hard);
                Assert.Equal(points - price, UserManager.Instance.PrestigePoints);
                // The first node keeps its level; only the one after it goes back to 0.
                Assert.Equal(new[] { 1, 0 }, new[] { UserManager.Instance.MetaSkillState[skill], UserManager.Instance.MetaSkillState[skill + 1] });
                Assert.Empty(play.Errors);
            }
        }

        /// <summary>
        /// Pausing schedules the offline notification and resuming clears it; with sound, music and
        /// notifications toggled off, pausing schedules nothing.
        /// </summary>
        [Fact]
        public void SettingsToggleAndGoingToTheBackgroundSchedulesTheOfflineNotificationUnlessTurnedOff()
        {
            using (var play = new Play(user => { }))
            {
                // The offline time is MaxMinutesOffline scaled by one plus the offline modifier:
                // for example 120 minutes with a modifier of 0.5 gives 180 minutes, or 10800
                // seconds.
                var offline = TimeSpan.FromMinutes(EconomyManager.GlobalParameters.MaxMinutesOffline * (1f + BehaviourModifiersManager.Instance.ResOfflineTimeModifierValue));

                play.Do("pause");
                // The notification is matched as a pair of whole seconds (truncated by the int
                // cast) and the localized offline text.
                Assert.Contains(((int)offline.TotalSeconds, TextsInGameData.Instance.LOCAL_NOTIFICATION_OFFLINE), Bridge.Notifications);
                play.Do("resume");
                Assert.Empty(Bridge.Notifications);

                // Each toggle is tapped once; the asserts below expect all three to end up off.
                play.Do("tap settingsControlInput", "wait 1", "tap settingsSoundControlInput", "tap settingsMusicControlInput", "tap settingsNotificationControlInput",
                        "tap settingsCloseControlInput", "wait 1", "pause");
                Assert.False(UserManager.Instance.SoundOn);
                Assert.False(UserManager.Instance.MusicOn);
                Assert.False(UserManager.Instance.NotificationOn);
                Assert.Empty(Bridge.Notifications);
                play.Do("resume");
                Assert.Empty(play.Errors);
            }
        }

        /// <summary>
        /// Calls the prestige handler directly to show that the points count only what has been
        /// gained since the previous prestige.
        /// </summary>
        [Fact]
        public void APrestigeCountsOnlyTheC2GainedSinceTheLastOne()
        {
            using (var play = new Play(user => user.ModifyResource2Total(10000)))
            {
                // The first prestige turns the 10000 from the save into 100 points and sets the
                // mark from which later gains are counted.
                GameBuilderManager.Instance.NotifyOnPrestige(null, EventArgs.Empty);
                UserManager.Instance.ModifyResource2Total(2100);

                // Only the 2100 gained since then count, giving 10 points; the 10000 from before
                // do not count again.
                Assert.Equal(new CocInt(10), PrestigeManager.Instance.GetPrestigePrestigePoints());
                GameBuilderManager.Instance.NotifyOnPrestige(null, EventArgs.Empty);
                // 100 from the first prestige plus 10 from the second; the lifetime total matches
                // because nothing has been spent.
                Assert.Equal(new CocInt(110), UserManager.Instance.PrestigePoints);
                Assert.Equal(new CocInt(110), UserManager.Instance.LifetimePrestigePoints);
            }
        }

        /// <summary>
        /// Checks the dependency rule for buying a node, the gem cost of a refund and which nodes
        /// the refund resets.
        /// </summary>
        [Fact]
        public void ASkillNeedsItsDependencyAndTheRefundCostsThePointsItPaysBackTimesTheFactorAndMoreGemsThanThat()
        {
            using (var play = new Play(user => user.ModifyPrestigePoints(20)))
            {
                var skills = MetaSkillManager.Instance;
                var first = skills.GetFirstMetaSkillAfterPowerUps();
                // The first node in the table whose Dependency is the first node after the
                // power-ups.
                var next = Enumerable.Range(0, EconomyManager.Instance.GetMetaSkillsCount()).First(i => EconomyManager.Instance.GetMetaSkills(i).Dependency == first);

                // Refused while its dependency is still at level 0.
                Assert.False(skills.TryToBuyMetaSkill(next));
                // Buys the first node twice, to level 2, and then its dependent once; the 20
                // points must cover all three.
                Assert.True(skills.TryToBuyMetaSkill(first) && skills.TryToBuyMetaSkill(first) && skills.TryToBuyMetaSkill(next));
                var kept = skills.GetMetaSkillPriceAtLevel(first, 0) + skills.GetMetaSkillPriceAtLevel(first, 1);
                // Only the dependent node's level 0 price is refunded, so the gem cost is that
                // price times the refund factor.
                var refund = skills.GetMetaSkillPriceAtLevel(next, 0) * (float)EconomyManager.GlobalParameters.MetaSkillTreeRefundPriceFactor;
                Assert.Equal(refund, skills.GetRefundPrice());

                // ModifyResource3Hard adds a delta, so this leaves exactly the refund price in
                // gems.
                UserManager.Instance.ModifyResource3Hard(refund - UserManager.Instance.Resource3Hard);
                // Holding exactly the price is not enough; one more gem is needed.
                Assert.False(skills.TryRefundAllMetaSkills());
                UserManager.Instance.ModifyResource3Hard(1);
                Assert.True(skills.TryRefundAllMetaSkills());
                // After paying, one gem is left over.
                Assert.Equal(new CocInt(1), UserManager.Instance.Resource3Hard);
                // Only the first node's two prices stay spent; the dependent's price comes back.
                Assert.Equal(20 - kept, UserManager.Instance.PrestigePoints);
                // As MetaSkillManager says: every node after the first is reset and paid back, the first keeps its level.
                Assert.Equal(0, UserManager.Instance.MetaSkillState[next]);
                Assert.Equal(2, UserManager.Instance.MetaSkillState[first]);
            }
        }

        /// <summary>
        /// Grants three offerings directly: the gem one with the ad's doubling, and two timed
        /// bonuses that must each run out after their own Time.
        /// </summary>
        [Fact]
        public void AnOfferPaysItsDoubleValueAfterTheAdAndATimedOfferLastsItsTime()
        {
            using (var play = new Play(user => { }))
            {
                var gems = UserManager.Instance.Resource3Hard;
                var swipe = Offer("SwipeProduction");
                var critic = Offer("Critic");

                // The true argument selects the doubled value, which is checked as Val2x below.
                OfferingManager.Instance.GiveReward(new DocOfferingExtended(Offer("Gems")), true);
                OfferingManager.Instance.GiveReward(new DocOfferingExtended(swipe), false);
                OfferingManager.Instance.GiveReward(new DocOfferingExtended(critic), false);
                play.Do("wait 1");
                Assert.Equal(gems + (int)Offer("Gems").Val2x, UserManager.Instance.Resource3Hard);
                Assert.Equal(swipe.Val, OfferingManager.Instance.TemporalBonusSwipeProduction);
                // Waiting the swipe bonus's Time ends that bonus; the critic bonus must outlast
                // it, since the difference below is waited next.
                play.Do("wait " + swipe.Time);
                Assert.Equal(0f, OfferingManager.Instance.TemporalBonusSwipeProduction);
                Assert.Equal(critic.Val, OfferingManager.Instance.TemporalBonusCritic);
                play.Do("wait " + (critic.Time - swipe.Time));
                Assert.Equal(0f, OfferingManager.Instance.TemporalBonusCritic);
                // Once both have run out, no temporal offerings remain on the user.
                Assert.Empty(UserManager.Instance.TemporalOfferings);
                Assert.Empty(play.Errors);
            }
        }

        /// <summary>
        /// Checks that a prestige point achievement unlocks only at its threshold, that SacredTree
        /// unlocks when the last node is maxed, and that earned achievements are sent again on a
        /// new start.
        /// </summary>
        [Fact]
        public void AnEarnedAchievementIsUnlockedAtItsThresholdAndSentAgainAfterTheNextSignIn()
        {
            // 998 points: the first extra point reaches 999 with nothing sent, the second reaches
            // 1000 and sends ArmyGhosts.
            using (var play = new Play(user => user.ModifyPrestigePoints(998)))
            {
                // Cleared so that only what the calls below send is counted.
                Bridge.Achievements.Clear();
                GameBuilderManager.Instance.UpdatePrestigePoints(1, false);
                Assert.Empty(Bridge.Achievements);
                GameBuilderManager.Instance.UpdatePrestigePoints(1, false);
                Assert.Equal(new[] { "ArmyGhosts" }, Bridge.Achievements);

                // SacredTree: once the last node of the tree with a price left is maxed.
                var skills = UserManager.Instance.MetaSkillState;
                var last = skills.Count - 1;
                // Sets every node from the first after the power-ups to the last to its count of
                // prices, taken here as its top level.
                for (var i = MetaSkillManager.Instance.GetFirstMetaSkillAfterPowerUps(); i <= last; i++) skills[i] = EconomyManager.Instance.GetMetaSkills(i).Prices.Length;
                // Sets the last node two levels below the top, so two buys are needed and only the
                // second one maxes it.
                skills[last] -= 2;
                Assert.True(MetaSkillManager.Instance.TryToBuyMetaSkill(last));
                Assert.DoesNotContain("SacredTree", Bridge.Achievements);
                Assert.True(MetaSkillManager.Instance.TryToBuyMetaSkill(last));
                Assert.Contains("SacredTree", Bridge.Achievements);

                // One the boot does not check again: what is earned is sent again after the sign-in.
                LeaderboardAchievementsManager.Instance.CheckAchievement(LeaderboardAchievementsManager.Achieve.Dreamteam);
                Bridge.Achievements.Clear();
                // Restart begins a new session on the same save; the achievement earned before it
                // must be sent again.
                play.Restart();
                Assert.Contains("Dreamteam", Bridge.Achievements);
            }
        }

        /// <summary>
        /// The rate prompt stays away below RateMinimumStage and appears once that stage is
        /// reached; yes and accept mark the rating done and open the store.
        /// </summary>
        [Fact]
        public void TheRatePromptWaitsForItsStageAndYesRates()
        {
            using (var play = new Play(user =>
            {
                // One stage below the minimum, with a first play three days earlier.
                user.SetStage(EconomyManager.GlobalParameters.RateMinimumStage - 1);
                user.FirstPlayDate = DateTime.Now.AddDays(-3);
            }))
            {
                var log = new List<string>();
                Action<LogType, string> watch = (type, text) => log.Add(text);
                Debug.logMessage += watch;

                // Stage too low, so no prompt, neither after calm nor after returning to the
                // builder.
                Calm(play);
                Assert.False(PopupsScreenController.EnjoyingPopup.IsShowing);
                BackToBuilder(play);
                Assert.False(PopupsScreenController.EnjoyingPopup.IsShowing);
                UserManager.Instance.SetStage(EconomyManager.GlobalParameters.RateMinimumStage);
                Calm(play);
                Assert.True(PopupsScreenController.EnjoyingPopup.IsShowing);
                // The count of shows is incremented when the prompt appears.
                Assert.Equal(1, UserManager.Instance.NumberTimesPopUpRateShown);

                play.Do("tap yesControlInput", "wait 1", "tap acceptControlInput", "wait 1");
                Debug.logMessage -= watch;
                Assert.True(UserManager.Instance.RateCompleted);
                Assert.Contains(log, l => l.StartsWith("Bridge: open url https://play.google.com/store"));
                Assert.Empty(play.Errors);
            }
        }

        /// <summary>
        /// No then cancel postpones the prompt; after the postponement, yes then cancel leaves it
        /// unrated and resets its time, and no then accept sends one feedback mail.
        /// </summary>
        [Fact]
        public void NoAndLaterPostponeTheRatePromptAndNoWithFeedbackSendsAMail()
        {
            using (var play = new Play(user =>
            {
                user.SetStage(EconomyManager.GlobalParameters.RateMinimumStage);
                user.FirstPlayDate = DateTime.Now.AddDays(-3);
            }))
            {
                BackToBuilder(play);
                Calm(play);
                // While postponed the prompt must not come back, even after returning to the
                // builder and waiting for calm.
                play.Do("tap noControlInput", "wait 1", "tap cancelControlInput", "wait 1");
                Assert.True(UserManager.Instance.RatePostponed);
                Assert.False(UserManager.Instance.RateCompleted);
                BackToBuilder(play);
                Calm(play);
                Assert.False(PopupsScreenController.EnjoyingPopup.IsShowing);

                // Once the postponement is over it asks again: later on the rating, then no with feedback.
                UserManager.Instance.PopUpRateLastShown = DateTime.Now.AddSeconds(-EconomyManager.GlobalParameters.RateSecondsAfterFirstDayPopUpShown);
                // The last shown time was moved back by RateSecondsAfterFirstDayPopUpShown, so the
                // prompt may ask again.
                BackToBuilder(play);
                Calm(play);
                play.Do("tap yesControlInput", "wait 1", "tap cancelControlInput", "wait 1");
                Assert.Equal(2, UserManager.Instance.NumberTimesPopUpRateShown);
                Assert.False(UserManager.Instance.RateCompleted);
                // Cancelling resets the last shown time to now, which starts a new postponement.
                Assert.True((DateTime.Now - UserManager.Instance.PopUpRateLastShown).TotalSeconds < 5);

                UserManager.Instance.PopUpRateLastShown = DateTime.Now.AddSeconds(-EconomyManager.GlobalParameters.RateSecondsAfterFirstDayPopUpShown);
                BackToBuilder(play);
                Calm(play);
                var mails = 0;
                // Counts mail log lines only during the no and accept taps, so any earlier mails
                // are not counted.
                Action<LogType, string> watch = (type, text) => mails += text.StartsWith("Bridge: mail to") ? 1 : 0;
                Debug.logMessage += watch;
                play.Do("tap noControlInput", "wait 1", "tap acceptControlInput", "wait 1");
                Debug.logMessage -= watch;
                Assert.Equal(1, mails);
                // The no answer after the earlier yes is recorded once as the No_Yes combination.
                Assert.Equal(1, UserManager.Instance.GetRateComboSolutionTimes(User.RateComboSolution.No_Yes));
                Assert.False(UserManager.Instance.RateCompleted);
                Assert.Empty(play.Errors);
            }
        }

        // What the battle's result screen does on the way back: the builder's HUD comes in again.
        private static void BackToBuilder(Play play)
        {
            // The HUD is closed and shown again, with one second of game time run after each step
            // so the screen manager can finish it.
            ScreenManager.Instance.CloseScreen(BuilderHUDScreenController.ScreenController);
            play.Do("wait 1");
            ScreenManager.Instance.ShowScreen(BuilderHUDScreenController.ScreenController, new ScreenManager.ShowParameters(20, 0f, 0f, true));
            play.Do("wait 1");
        }

        // The prompt waits for calm to last a while on the real clock.
        private static void Calm(Play play)
        {
            play.Do("wait 0.1");
            // Game time alone does not advance this delay, so the thread sleeps for
            // RateCalmConditionsDelay plus a tenth of a second, with the game run briefly before
            // and after.
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(EconomyManager.GlobalParameters.RateCalmConditionsDelay + 0.1f));
            play.Do("wait 0.1");
        }

        private static DocOffering Offer(string description)
        {
            // First throws when no offering has this description, so a name missing from the data
            // fails the test here.
            return EconomyManager.Instance.Offerings.First(o => o.Description == description);
        }
    }
}
