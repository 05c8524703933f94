/*
 * Checks the user document's hero and upgrade data. Skill levels must be stored per index and stay
 * unshared after duplication, and resetting upgrades on a new default user must restore the
 * expected 25-entry list.
 */
using ClashOfClickers.Documents;
using Xunit;

namespace Game.Tests
{
    public class UserTests
    {
        [Fact]
        public void HeroSkillLevelsAreKeptPerSkillAndTheDuplicateSharesNothing()
        {
            User.HeroData hero = new User.HeroData();
            hero.Rank = 2;
            for (int i = 0; i < hero.GetNumSkills(); i++)
            {
                // Levels 1, 2 and 3 go to skills 0 to 2, so each index can be told apart
                // afterwards.
                hero.SetSkillLevel(i, i + 1);
            }

            // Changing the copy's skill, level and hp must leave the original untouched, which the
            // asserts on hero check.
            User.HeroData copy = hero.DuplicateHero();
            copy.SetSkillLevel(0, 5);
            copy.Level = 7;
            copy.Hp = 0f;

            Assert.Equal(3, hero.GetNumSkills());
            Assert.Equal(new[] { 1, 2, 3 }, new[] { hero.GetSkillLevel(0), hero.GetSkillLevel(1), hero.GetSkillLevel(2) });
            Assert.Equal(5, copy.GetSkillLevel(0));
            Assert.Equal(2, copy.GetSkillLevel(1));
            Assert.Equal(2, copy.Rank);
            Assert.Equal(0, hero.Level);
            Assert.True(hero.IsAlive);
            // Setting Hp to 0 on the copy makes it not alive, while the original, whose hp is
            // never set, still counts as alive.
            Assert.False(copy.IsAlive);
        }

        [Fact]
        public void ResetUpgradesLeavesEveryUpgradeAtZeroWithOnlyTheFirstDiscovered()
        {
            User user = User.GetNewDefaultUser();
            // Entry 3 is given a level and a discovered flag so the reset has something to undo.
            user.UpgradeResources.DataUpgradeResourcesList[3].Level = 4;
            user.UpgradeResources.DataUpgradeResourcesList[3].Discovered = true;

            user.ResetUpgradeResources();

            var upgrades = user.UpgradeResources.DataUpgradeResourcesList;
            Assert.Equal(25, upgrades.Count);
            Assert.All(upgrades, u => Assert.Equal(0, u.Level + u.PerksLevel));
            Assert.True(upgrades[0].Discovered);
            // Only entry 0 stays discovered; the range covers the other 24, and each entry's Index
            // matches its position, as the last entry shows.
            Assert.DoesNotContain(upgrades.GetRange(1, 24), u => u.Discovered);
            Assert.Equal(24, upgrades[24].Index);
            Assert.True(user.SoftLaunch);
        }
    }
}
