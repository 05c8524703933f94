/*
 * Plays the hero features through Play commands and through direct HeroesManager and GachaManager
 * calls. Each price, level and count is compared with a value recomputed here from
 * EconomyManager's data. The private helpers at the end restate those rules: a shot's price, a
 * level's experience threshold, a card's worth and the rank price. Summon wraps one summon from
 * the first tap to the last reward and checks the currencies and hero count it leaves behind.
 * Setups seed heroes, items and currencies through the Play delegate, and keep AddHero's returned
 * ids in locals for use after the start.
 */
using System;
using System.Linq;
using ClashOfClickers;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using TaldeNor.DataTypes;
using Xunit;
using static ClashOfClickers.Documents.User;
using static ClashOfClickers.Managers.PoolManager;

namespace Game.Tests
{
    // Jobs 9 and 10: summons, the heroes panel and hero info, and the rules they rest on (gacha price and cooldown,
    // merge, skill upgrade, ascend), read from the economy data.
    public class HeroesTests
    {
        /// <summary>
        /// The gacha indexes: 0 is free with a cooldown, 1 is paid in Resource3Hard, and 2 is paid
        /// in prestige points.
        /// </summary>
        private const int Free = 0, Gems = 1, Souls = 2;

        [Fact]
        public void SummonsSpendWhatTheDataSaysAndAddTheRewards()
        {
            using (var play = new Play(user =>
            {
                // Seeds exactly one single and one multiple summon of gacha 1 and one summon of
                // gacha 2, so the last pay tap finds too little.
                user.ModifyResource3Hard(EconomyManager.Instance.GetGacha(Gems).Price + EconomyManager.Instance.GetGachaPriceMultiple(Gems));
                user.ModifyPrestigePoints(EconomyManager.Instance.GetGacha(Souls).Price);
            }))
            {
                var user = UserManager.Instance;
                var singlePrice = EconomyManager.Instance.GetGachaPrice(Gems);
                var multiplePrice = EconomyManager.Instance.GetGachaPriceMultiple(Gems);
                play.Do("tap buttonShopControlInput", "wait 2", "tap gachaInfoButton#1", "wait 1");
                // The info popup holds one rewardTypeText line per entry in gacha 1's reward
                // table.
                Assert.Equal(EconomyManager.Instance.GetGachaRewardsCount(Gems), play.Do("screen").Split('\n').Count(line => line.Contains("rewardTypeText")));
                play.Do("tap gachaInfoPopup/closeControlInput", "wait 1");

                // The free summon costs nothing, and afterwards it waits out its cooldown.
                Summon(play, 0, 0, "tap freeCocButton");
                Assert.False(GachaManager.Instance.IsGachaAvailable(Free));
                // Opening a paid summon and cancelling it spends nothing.
                play.Do("tap pay1CocButton#0", "wait 1", "tap cancelControlInput", "wait 1");
                Assert.Equal(singlePrice + multiplePrice, user.Resource3Hard);
                // A won hero shows its own strength: one stronger or weaker than hero type 0, set as the next reward through the game's own call.
                Func<DocGachaReward, int, float> damage = (r, type) => EconomyManager.Instance.GetDocTierHeroes(r.Rarity, type, 0).Damage;
                // Picks the first hero reward whose own type's damage differs from that of type 0,
                // so the strength line matches only if the won hero's own data is shown.
                var hero = Enumerable.Range(0, EconomyManager.Instance.GetGachaRewardsCount(Gems)).Select(i => EconomyManager.Instance.GetGachaReward(Gems, i))
                    .First(r => r.Type == (int)GachaManager.GachaRewardType.HERO && damage(r, r.SubType) != damage(r, 0));
                GachaManager.Instance.SetNextReward(hero);
                Assert.Contains("rewardHeroInfoStrengthText: x" + damage(hero, hero.SubType),
                    Summon(play, singlePrice, 0, "tap pay1CocButton#0", "wait 1", "tap acceptControlInput"));
                // A multiple summon returns as many rewards as the gacha's Multiple.
                Summon(play, multiplePrice, 0, "tap payMoreCocButton#0", "wait 1", "tap acceptControlInput");
                Assert.Equal(EconomyManager.Instance.GetGacha(Gems).Multiple, GachaManager.Instance.LastRewards.Count);
                // Gacha 2 is paid in prestige points, and its taps need no accept step.
                Summon(play, 0, EconomyManager.Instance.GetGacha(Souls).Price, "tap pay1CocButton#1");

                Assert.False(PopupsScreenController.MoreGemsPopup.IsShowing);
                // Without the gems for another summon, the pay tap opens the more-gems popup
                // instead.
                play.Do("tap pay1CocButton#0", "wait 1");
                Assert.True(PopupsScreenController.MoreGemsPopup.IsShowing);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void HeroesGoIntoTheDeckByDragAndHeroInfoHealsAndRevives()
        {
            using (var play = new Play(user =>
            {
                user.AddHero(HeroType.BERSERKER, 0);
                user.AddHero(HeroType.FREYJA, 0);
                // AddHero gives ids in order, so the dead hero (hp 0) is id 2 and the half-hurt
                // one is id 3; one small potion and one apple are seeded for them.
                user.SetAllyHeroHp(user.AddHero(HeroType.ODIN, 0), 0f);
                user.SetAllyHeroHp(user.AddHero(HeroType.VALKYRIA, 0), 0.5f);
                user.ModifyLifePotionS(1);
                user.ModifyIdunApples(1);
            }))
            {
                var user = UserManager.Instance;
                // The cards go highest id first: the hurt hero (3), the dead one (2), then 1 and 0.
                var output = play.Do("tap buttonHeroesControlInput", "wait 2", "tap cardControlInput#0", "wait 2", "screen", "tap heroHealButtonControlInput", "wait 1",
                    "tap useSmallPotionButton", "wait 1", "tap BuilderHeroInfoScreenView/closeButtonControlInput", "wait 1", "tap cardControlInput#1", "wait 2",
                    "tap heroReviveApplesButtonControlInput", "wait 1", "tap reviveHeroPopup/useButton", "wait 1", "tap BuilderHeroInfoScreenView/closeButtonControlInput", "wait 1");

                Assert.Contains("heroNameText: " + TextsInGameData.Instance.GetHeroName((int)HeroType.VALKYRIA), output);
                // The small potion adds a quarter, so 0.5 becomes 0.75 and the single potion is
                // used up.
                Assert.Equal(0.5f + 0.25f, user.GetAllyHeroDataById(3).Hp);
                Assert.Equal(0, user.LifePotionS);
                // The apple revives id 2 and is spent.
                Assert.True(user.GetAllyHeroDataById(2).IsAlive);
                Assert.Equal(0, user.IdunApples);

                // Two drags fill slots 1 and 3, then slot 1 is emptied. The deck reads slot by
                // slot, with -1 for an empty slot, so only slot 3 keeps a hero, id 2.
                output += play.Do("drag cardControlInput#0 deckButtonControlInput1", "wait 1", "drag cardControlInput#0 deckButtonControlInput3", "wait 1",
                    "tap deckRemoveCardControlInput1", "wait 1");
                Assert.Equal(new[] { -1, -1, 2 }, user.IdsDeckPlayerHeroes);
                Assert.DoesNotContain("no active", output);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void AGachaWaitsItsCooldownAndItsPriceFollowsTheShotsTaken()
        {
            using (var play = new Play(user => user.ModifyResource3Hard(EconomyManager.Instance.GetGachaPriceMultiple(Gems))))
            {
                var user = UserManager.Instance;
                var gacha = EconomyManager.Instance.GetGacha(Gems);
                // The multiple price is the sum of the next Multiple shot prices: price 10, factor
                // 2 and Multiple 3 give 10 + 20 + 40 = 70.
                var multiple = Enumerable.Range(0, gacha.Multiple).Aggregate((CocInt)0, (sum, shot) => sum + PriceAtShot(gacha, shot));
                Assert.Equal(multiple, GachaManager.Instance.GetGachaPriceMultiple(Gems));
                Assert.NotNull(GachaManager.Instance.TryToBuyGacha(Gems, true));
                // Every seeded unit is spent, so only what the rewards gave is left.
                Assert.Equal((CocInt)0, user.Resource3Hard - GachaManager.Instance.LastRewards.Where(r => r.Type == (int)GachaManager.GachaRewardType.HARD_CURRENCY).Sum(r => r.Count));
                Assert.Equal(gacha.Multiple, user.GetGachaNumShots(Gems));
                // After Multiple shots, the single price is the price of shot number Multiple.
                Assert.Equal(PriceAtShot(gacha, gacha.Multiple), GachaManager.Instance.GetGachaPrice(Gems));
                user.ModifyResource3Hard(-user.Resource3Hard);
                // With nothing left, the buy returns null and the shot count stays the same.
                Assert.Null(GachaManager.Instance.TryToBuyGacha(Gems, false));
                Assert.Equal(gacha.Multiple, user.GetGachaNumShots(Gems));

                var cooldown = EconomyManager.Instance.GetGacha(Free).MinutesCooldown;
                Assert.NotNull(GachaManager.Instance.TryToBuyGacha(Free, false));
                // The next date is the last use plus the cooldown: one second before it the gacha
                // stays closed, and one second after it opens.
                Assert.Equal(user.GetGachaLastUse(Free).AddMinutes(cooldown), GachaManager.Instance.GetGachaNextAvailableDate(Free));
                Assert.Null(GachaManager.Instance.TryToBuyGacha(Free, false));
                user.SetGachaLastUse(Free, DateTime.Now.AddMinutes(-cooldown).AddSeconds(1));
                Assert.False(GachaManager.Instance.IsGachaAvailable(Free));
                user.SetGachaLastUse(Free, DateTime.Now.AddMinutes(-cooldown).AddSeconds(-1));
                Assert.True(GachaManager.Instance.IsGachaAvailable(Free));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void AMergeAddsTheCardsExperienceForC2AndStopsAtTheLevelCap()
        {
            int hero = 0, capped = 0, big = 0;
            using (var play = new Play(user =>
            {
                hero = user.AddHero(HeroType.BERSERKER, 0);
                user.AddHero(HeroType.FREYJA, 0);
                user.AddHero(HeroType.ODIN, 0);
                capped = user.AddHero(HeroType.GIANT_FIRE, 0);
                // Set one level below rarity 0's cap, so a single merge can reach the cap.
                user.GetAllyHeroDataById(capped).Level = GlobalConstants.NumLevelsInRarity[0] - 1;
                big = user.AddHero(HeroType.VALKYRIA, 1);
                // A rarity-1 card at level 10, worth more than the cap needs, as asserted below.
                user.GetAllyHeroDataById(big).Level = 10;
            }))
            {
                var user = UserManager.Instance;
                var data = user.GetAllyHeroDataById(hero);
                var cards = new[] { 1, 2 }.ToList();
                // Two cards of another class and hero at the same level: each gives its worth, with the card and level bonus.
                var bonus = 1f + BehaviourModifiersManager.Instance.XpMatchCardModifierValue + BehaviourModifiersManager.Instance.XpMatchLevelModifierValue;
                // Both cards are rarity 0 at level 0, each worth Worth(0, 0) raised by the match
                // modifiers.
                var experience = 2 * Worth(0, 0) * bonus;
                // The Resource2 price is the experience times the merge cost factor and rank 0's
                // merge factor. With one unit short the merge fails and all five heroes stay.
                var price = (CocInt)experience * (EconomyManager.GlobalParameters.HeroC2MergeCostFactor * EconomyManager.GlobalParameters.HeroC2MergeFactorForAllRanks[0]);
                user.ModifyResource2(price - 1);
                Assert.False(HeroesManager.Instance.TryBuyMerge(data, cards));
                // Three heroes from the seed plus the capped one and the big one make five.
                Assert.Equal(3 + 2, user.GetAllyHeroDataCount());

                user.ModifyResource2(1);
                Assert.Equal(price, HeroesManager.Instance.GetMergePrice(data, cards));
                Assert.True(HeroesManager.Instance.TryBuyMerge(data, cards));
                Assert.Equal((CocInt)0, user.Resource2);
                Assert.Equal(1, data.Level);
                // Level 0's threshold is crossed once and the rest stays as experience: 2 × 100 ×
                // 1.2 = 240 against a threshold of 110 leaves 130 at level 1.
                Assert.Equal((CocInt)(experience - Threshold(0, 0)), data.ExperiencePoints);
                // Merged cards are removed, so id 1 no longer exists.
                Assert.Null(user.GetAllyHeroDataById(1));

                // A card worth more than the cap needs: the level stops at the cap, and only what it takes is paid.
                var cap = user.GetAllyHeroDataById(capped);
                Assert.True(Worth(10, 1) > Threshold(cap.Level, 0));
                // Only the current level's threshold is paid for, not the card's full worth.
                var needed = (CocInt)Threshold(cap.Level, 0) * (EconomyManager.GlobalParameters.HeroC2MergeCostFactor * EconomyManager.GlobalParameters.HeroC2MergeFactorForAllRanks[0]);
                user.ModifyResource2(needed);
                Assert.True(HeroesManager.Instance.TryBuyMerge(cap, new[] { big }.ToList()));
                Assert.Equal(GlobalConstants.NumLevelsInRarity[0], cap.Level);
                // At the cap the leftover experience is dropped to 0.
                Assert.Equal((CocInt)0, cap.ExperiencePoints);
                Assert.Equal((CocInt)0, user.Resource2);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void ASkillIsUpgradedAtTheLevelCapWithTheItemsAndTheC2OfAllTheSkillsPicked()
        {
            int hero = 0;
            var requisites = new System.Collections.Generic.List<DocSkillsUpgradeRequisites>();
            using (var play = new Play(user =>
            {
                hero = user.AddHero(HeroType.BERSERKER, 0);
                // The berserker's rarity-0 requisites, sorted by skill.
                requisites = EconomyManager.Instance.GetSkillsUpgradeRequisites((int)HeroType.BERSERKER).Where(r => r.HeroRarity == 0).OrderBy(r => r.Skill).ToList();
                // What each of the first two skills asks, and no more: the items they share fall short when both are picked.
                foreach (var item in requisites[0].CollectableItems.Concat(requisites[1].CollectableItems).Distinct())
                {
                    // Each item is seeded at the larger of the two skills' amounts, so either
                    // skill alone can be paid but not both together.
                    user.ModifyUserInventoryItem(Item(item), Enumerable.Range(0, 2).Max(skill => Amount(requisites[skill], item)), "Test");
                }
            }))
            {
                var user = UserManager.Instance;
                var data = user.GetAllyHeroDataById(hero);
                Assert.Contains(requisites[0].CollectableItems, item => requisites[1].CollectableItems.Contains(item));
                // Below the rarity's level cap, the items alone are not enough.
                Assert.False(HeroesManager.Instance.AreAllSkillsMaxedOrUpgradeable(data, new[] { true, false, false }));

                data.Level = GlobalConstants.NumLevelsInRarity[0];
                // At the cap, skill 0 or skill 1 alone is upgradeable, while the two together need
                // more of the shared items than were seeded.
                Assert.True(HeroesManager.Instance.AreAllSkillsMaxedOrUpgradeable(data, new[] { true, false, false }));
                Assert.True(HeroesManager.Instance.AreAllSkillsMaxedOrUpgradeable(data, new[] { false, true, false }));
                Assert.False(HeroesManager.Instance.AreAllSkillsMaxedOrUpgradeable(data, new[] { true, true, false }));

                // The skill price is the rank price divided by the skill cost factor.
                var price = UpgradeRankPrice(data) * (1f / EconomyManager.GlobalParameters.HeroC2UpgradeSkillCostFactor);
                // Item counts before the upgrade, so the check below can confirm skill 0 took
                // exactly its Amounts.
                var before = requisites[0].CollectableItems.Select(item => user.GetInventoryItemCount(Item(item))).ToArray();
                user.ModifyResource2(price);
                Assert.Equal(price, HeroesManager.Instance.GetUpgradeSkillPrice(data));
                HeroesManager.Instance.UpgradeSkill(data, 0);
                Assert.Equal(1, data.GetSkillLevel(0));
                Assert.Equal(0, data.GetSkillLevel(1));
                Assert.Equal(before.Select((count, i) => count - requisites[0].Amounts[i]), requisites[0].CollectableItems.Select(item => user.GetInventoryItemCount(Item(item))));
                Assert.Equal((CocInt)0, user.Resource2);
                // After the upgrade, CanUpgradeSkill reads false for skill 0.
                Assert.False(HeroesManager.Instance.CanUpgradeSkill(data, 0));

                // In hero info, two skills picked with the items of both ask for twice the price: one price upgrades one skill.
                foreach (var item in requisites[1].CollectableItems.Concat(requisites[2].CollectableItems).Distinct())
                {
                    // Seeds the items for skills 1 and 2 together, but Resource2 for only one
                    // price.
                    user.ModifyUserInventoryItem(Item(item), Amount(requisites[1], item) + Amount(requisites[2], item), "Test");
                }
                user.ModifyResource2(price);
                // Opens hero info page 2 and picks skills 1 and 2. The button then asks for twice
                // the price, and the ascend tap changes neither skill.
                var output = play.Do("tap buttonHeroesControlInput", "wait 2", "tap cardControlInput#0", "wait 2", "tap pageSelectButtons#2", "wait 1", "tap skillsButtons#1",
                    "tap skillsButtons#2", "wait 1", "screen", "tap ascendButtonSkill", "wait 3");
                Assert.Contains("ascendButtonSkillText: " + (2 * price).ToPrettyString(2), output);
                Assert.Equal(new[] { 0, 0 }, new[] { data.GetSkillLevel(1), data.GetSkillLevel(2) });
                // Tapping skill 2 again drops it from the pick, leaving skill 1, which the one
                // price pays for.
                play.Do("tap skillsButtons#2", "wait 1", "tap ascendButtonSkill", "wait 3");
                Assert.Equal(new[] { 1, 0 }, new[] { data.GetSkillLevel(1), data.GetSkillLevel(2) });
                Assert.Equal((CocInt)0, user.Resource2);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void AHeroAscendsWithEverySkillAtItsRaritysMaxForThePriceShown()
        {
            int hero = 0;
            using (var play = new Play(user =>
            {
                hero = user.AddHero(HeroType.FREYJA, 0);
                user.GetAllyHeroDataById(hero).Level = GlobalConstants.NumLevelsInRarity[0];
            }))
            {
                var user = UserManager.Instance;
                var data = user.GetAllyHeroDataById(hero);
                // With every skill but the last at the rarity's max, the hero cannot ascend yet.
                for (var skill = 0; skill < data.GetNumSkills() - 1; skill++) data.SetSkillLevel(skill, GlobalConstants.MaxSkillLevelInRarity[0]);
                Assert.False(HeroesManager.Instance.CanUpgradeRarity(data));
                data.SetSkillLevel(data.GetNumSkills() - 1, GlobalConstants.MaxSkillLevelInRarity[0]);
                Assert.True(HeroesManager.Instance.CanUpgradeRarity(data));

                var price = UpgradeRankPrice(data);
                // The ascend price shown is the rank price at the hero's current level and rank.
                Assert.Equal(price, HeroesManager.Instance.GetAscendPrice(data));
                user.ModifyResource2(price - 1);
                Assert.False(HeroesManager.Instance.CanPayAscend(data));
                user.ModifyResource2(1);
                // Ascending raises the rank to 1 and resets level and experience, so it cannot
                // ascend again right away.
                HeroesManager.Instance.Ascend(data);
                Assert.Equal((CocInt)0, user.Resource2);
                Assert.Equal(1, data.Rank);
                Assert.Equal(0, data.Level);
                Assert.Equal((CocInt)0, data.ExperiencePoints);
                Assert.False(HeroesManager.Instance.CanUpgradeRarity(data));
                Assert.Empty(play.Errors);
            }
        }

        // The data's rules: a shot's price, a level's threshold, a card's worth, the rank-up (ascend) price.
        private static CocInt PriceAtShot(DocGacha gacha, int shot)
        {
            // Multiplies by the first price factor once per earlier shot, cutting toward zero each
            // time: with price 10 and factor 1.5, shot 2 goes 10, then 15, then 22.
            return Enumerable.Range(0, shot).Aggregate(gacha.Price, (price, i) => price * gacha.PriceFactors[0]);
        }

        private static long Threshold(int level, int rank)
        {
            var data = EconomyManager.GlobalParameters;
            // Parameter plus step × (level+1)(level+2)/2. The product of two consecutive numbers
            // is even, so the division is exact: level 0 with parameter 100 and step 10 gives 110.
            return data.HeroExperiencePointsParameterForAllRanks[rank] + data.HeroExperiencePointsStepForAllRanks[rank] * (level + 1) * (level + 2) / 2;
        }

        private static long Worth(int level, int rank)
        {
            var data = EconomyManager.GlobalParameters;
            // The threshold sum one level lower, multiplied by the rank's factor. At level 0 it is
            // the parameter alone, so 100 × 2 gives 200.
            return (data.HeroExperiencePointsParameterForAllRanks[rank] + data.HeroExperiencePointsStepForAllRanks[rank] * level * (level + 1) / 2) * data.HeroExperiencePointsFactorForAllRanks[rank];
        }

        private static CocInt UpgradeRankPrice(User.HeroData hero)
        {
            var data = EconomyManager.GlobalParameters;
            // The threshold at the hero's level and rank, times the rank cost factor and that
            // rank's merge factor.
            return (CocInt)Threshold(hero.Level, hero.Rank) * (data.HeroC2UpgradeRankCostFactor * data.HeroC2MergeFactorForAllRanks[hero.Rank]);
        }

        private static UserInventory.Items Item(string name)
        {
            // Reads an item name from the data as the Items member of that name; Enum.Parse throws
            // for any other name.
            return (UserInventory.Items)Enum.Parse(typeof(UserInventory.Items), name);
        }

        private static int Amount(DocSkillsUpgradeRequisites requisite, string item)
        {
            // Returns 0 for an item the requisite does not list, and otherwise the amount at the
            // same index.
            var i = Array.IndexOf(requisite.CollectableItems, item);
            return i < 0 ? 0 : requisite.Amounts[i];
        }

        // A summon from a shop row: what it costs, and each reward added (heroes, gems).
        private static string Summon(Play play, CocInt gems, CocInt souls, params string[] taps)
        {
            var user = UserManager.Instance;
            // Counts taken before the taps, so the summon's effect can be measured.
            var before = new { Heroes = user.GetAllyHeroDataCount(), Gems = user.Resource3Hard, Souls = user.PrestigePoints };
            // Runs the given taps, then the shared tail: wait, tap to summon, and read the screen.
            var output = play.Do(taps.Concat(new[] { "wait 2", "tap tapToSummonControlInput", "wait 1", "screen" }).ToArray());
            Assert.DoesNotContain("no active", output);
            var rewards = GachaManager.Instance.LastRewards;
            // Taps continue once for each reward shown.
            foreach (var unused in rewards) play.Do("wait 1", "tap continueControlInput");
            play.Do("wait 1");

            // Sums the counts of all rewards of one type.
            Func<GachaManager.GachaRewardType, int> won = type => rewards.Where(r => r.Type == (int)type).Sum(r => r.Count);
            Assert.Equal(before.Heroes + won(GachaManager.GachaRewardType.HERO), user.GetAllyHeroDataCount());
            Assert.Equal(before.Gems - gems + won(GachaManager.GachaRewardType.HARD_CURRENCY), user.Resource3Hard);
            Assert.Equal(before.Souls - souls, user.PrestigePoints);
            return output;
        }
    }
}
