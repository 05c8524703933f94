/*
 * Drives the guided tutorial through Play, which starts the game on a temporary save and runs
 * player commands, then checks UserManager's tutorial state and the text that the "screen" command
 * prints. The first test takes a fresh save through the orb, recruit and first-battle steps, with
 * a restart in between. The second builds a save in free time with a dead hero in the deck, and
 * with every lesson from Potions through SkillTree marked done, so the apples lesson is shown.
 */
using ClashOfClickers.Managers;
using Xunit;
using static ClashOfClickers.Documents.User;
using static ClashOfClickers.Managers.PoolManager;

namespace Game.Tests
{
    // Job 14: the guided tutorial from a fresh save, step by step as its messages ask, and an optional lesson of free time.
    public class TutorialTests
    {
        [Fact]
        public void AFreshSaveCollectsOrbsRecruitsAndWinsTheFirstBattleAndARestartResumesTheSavedStep()
        {
            using (var play = new Play())
            {
                var data = TutorialData.Instance;
                Assert.Equal(TutorialState.TAP_SWIPE_ORB_1, UserManager.Instance.CurrentTutorial);
                // The first tap dismisses the opening message, and the orb counter starts at zero
                // of the step's target.
                Assert.Contains("orbRecollectionText: 0/" + data.TargetOrbsRecollected1, play.Do("tap screenMask", "wait 2", "screen"));

                play.Do("swipe TapZone 3000", "wait 3");
                Assert.Equal(TutorialState.RECRUIT_UNITS_1, UserManager.Instance.CurrentTutorial);
                Assert.Contains("recruitUnitsText: 0/" + data.TargetRecruitUnits1, play.Do("screen"));

                // Holding BuildingA for three seconds recruits enough units to meet the recruit
                // target, so Strength reaches at least TargetRecruitUnits1.
                play.Do("hold BuildingA 3", "wait 2");
                Assert.Equal(TutorialState.WIN_FIRST_BATTLE, UserManager.Instance.CurrentTutorial);
                Assert.True(UserManager.Instance.Strength >= data.TargetRecruitUnits1);

                // A new start on the save: the first battle's step again, from its first message.
                play.Restart();
                // The step is saved, so a new start resumes it rather than returning to the orb
                // step.
                Assert.Equal(TutorialState.WIN_FIRST_BATTLE, UserManager.Instance.CurrentTutorial);
                Assert.Contains("messageText: Tutorial/TUTORIAL_CONTEXT_4", play.Do("screen"));

                // The message, the interstitial (its tap waits two seconds), the fight, the battle's message and interstitial.
                var battle = play.Do("tap screenMask", "wait 3", "tap screenMask", "tap fightButton", "wait 5", "tap screenMask", "wait 3", "tap screenMask",
                    "swipe BattleHUDScreenView 3000", "wait 35", "screen");
                Assert.Contains("victoryText: Battle/RESULT_VICTORY", battle);
                Assert.Equal(TutorialState.WIN_FIRST_BATTLE_TOTEM, UserManager.Instance.CurrentTutorial);
                Assert.Equal(1, UserManager.Instance.Stage);
                // Besides the victory text, the output must hold no "no active" line, and no error
                // or exception may have been logged.
                Assert.DoesNotContain("no active", battle);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void TheApplesLessonRevivesTheDeadHeroInTheDeckWithTheAppleItGivesThenGivesTwo()
        {
            // The hero's id is set inside setUp, which the Play constructor runs before the using
            // body, so the assertions below can read it.
            var hero = 0;
            using (var play = new Play(user =>
            {
                user.CurrentTutorial = TutorialState.FREE_TIME;
                hero = user.AddHero(HeroType.VALKYRIA, 0);
                // Zero hp makes the hero dead, and deck slot 0 is the card that cardControlInput#0
                // taps.
                user.SetAllyHeroHp(hero, 0f);
                user.IdsDeckPlayerHeroes[0] = hero;
                // The range is inclusive, from Potions through SkillTree, and it leaves Apples as
                // the lesson still to do.
                for (var lesson = (int)FreeTutorials.Potions; lesson <= (int)FreeTutorials.SkillTree; lesson++)
                    user.TutorialProgress.CompletedFreeTutorials[lesson] = true;
            }))
            {
                var user = UserManager.Instance;
                Assert.Contains("messageText: Tutorial/TUTORIAL_CONTEXT_APPLE_1", play.Do("screen"));
                Assert.Equal(1, user.IdunApples);
                var finished = new System.Collections.Generic.List<TaldeNor.UI.TutorialTimeline>();
                TaldeNor.UI.TutorialManager.Instance.OnTutorialFinished += finished.Add;

                // The "screen" command runs while the revive popup is open, so the APPLE_2 check
                // reads the message shown before the use button is tapped.
                var lesson = play.Do("tap buttonHeroesControlInput", "wait 2", "tap cardControlInput#0", "wait 2", "tap heroReviveApplesButtonControlInput", "wait 1",
                    "screen", "tap reviveHeroPopup/useButton", "wait 2");
                Assert.Contains("messageText: Tutorial/TUTORIAL_CONTEXT_APPLE_2", lesson);
                Assert.True(user.GetAllyHeroDataById(hero).IsAlive);
                Assert.True(user.TutorialProgress.CompletedFreeTutorials[(int)FreeTutorials.Apples]);
                Assert.Equal(2, user.IdunApples);
                Assert.False(ClashOfClickers.UI.TutorialScreenController.RunningFreeTutorial);
                // The lesson was the last one left, so the free time's loop ends after it.
                Assert.Equal(2, finished.Count);
                Assert.DoesNotContain("no active", lesson);
                Assert.Empty(play.Errors);
            }
        }
    }
}
