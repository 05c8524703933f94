/*
 * Each test gives IAUseInBattle a DocIAEnemy row and some option ids, raises ally-hero spawns
 * through GameBattleManager.Instance and calls UpdateIA. It then reads which ids the AI passed
 * back, in order. In these tests a use happens only on an UpdateIA after a spawn that the row
 * accepts, and at most once per spawn.
 */
using System.Collections.Generic;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The enemy's hero/power-up AI: when a DocIAEnemy row lets it use its next option.
    /// </summary>
    public class BattleAITests
    {
        private static List<int> StartAI(IAUseInBattle ai, DocIAEnemy doc, params int[] options)
        {
            // A battle that a game played before left behind would also hear the events.
            UnityEngine.Engine.Reset();
            List<int> used = new List<int>();
            // The list's Add is the callback for each used option, so the list holds the ids in
            // the order the AI used them.
            ai.Init(options, used.Add, doc);
            return used;
        }

        [Fact]
        public void EachAllyHeroSpawnLetsTheEnemyUseItsNextOptionOnce()
        {
            IAUseInBattle ai = new IAUseInBattle();
            List<int> used = StartAI(ai, new DocIAEnemy { Enable = true, AllyHeroSpawnedCondition = true }, 4, 7);

            ai.UpdateIA();
            Assert.Empty(used);

            GameBattleManager.Instance.NotifySpawnHeroAlly(0);
            ai.UpdateIA();
            // A second update after the same spawn uses nothing more.
            ai.UpdateIA();
            Assert.Equal(new[] { 4 }, used);

            GameBattleManager.Instance.NotifySpawnHeroAlly(1);
            ai.UpdateIA();
            GameBattleManager.Instance.NotifySpawnHeroAlly(2);
            // With only two options given, the third spawn adds nothing.
            ai.UpdateIA();
            Assert.Equal(new[] { 4, 7 }, used);
        }

        /// <summary>
        /// Each case breaks one condition. EnemyHeroDiedCondition stays on so that the last case
        /// still has a condition, just not the spawn one.
        /// </summary>
        [Theory]
        [InlineData(false, 0f, true)]      // row disabled
        [InlineData(true, 1000f, true)]    // too early in the battle
        [InlineData(true, 0f, false)]      // the event is not one of the row's conditions
        public void AllyHeroSpawnIsIgnoredWhenTheRowDoesNotAllowIt(bool enable, float minTimeToEnable, bool allyHeroCondition)
        {
            IAUseInBattle ai = new IAUseInBattle();
            DocIAEnemy doc = new DocIAEnemy
            {
                Enable = enable,
                MinTimeToEnable = minTimeToEnable,
                AllyHeroSpawnedCondition = allyHeroCondition,
                EnemyHeroDiedCondition = true
            };
            List<int> used = StartAI(ai, doc, 1);

            GameBattleManager.Instance.NotifySpawnHeroAlly(0);
            ai.UpdateIA();

            Assert.Empty(used);
        }

        [Fact]
        public void CoolDownHoldsTheNextUseAfterOne()
        {
            IAUseInBattle ai = new IAUseInBattle();
            // The second spawn comes well within the cool-down of 1000, so only the first option
            // is used.
            List<int> used = StartAI(ai, new DocIAEnemy { Enable = true, CoolDownToEnable = 1000f, AllyHeroSpawnedCondition = true }, 1, 2);

            GameBattleManager.Instance.NotifySpawnHeroAlly(0);
            ai.UpdateIA();
            GameBattleManager.Instance.NotifySpawnHeroAlly(1);
            ai.UpdateIA();

            Assert.Equal(new[] { 1 }, used);
        }
    }
}
