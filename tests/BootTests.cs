/*
 * Checks the game's start-up through the Play harness, which these tests drive with command
 * strings. Each test opens a Play in a using block so it is disposed at the end, and may seed the
 * save through a delegate on the user. It then reads the screen text returned by Do("screen"), the
 * logged Errors and the UserManager singleton. The assembly attribute below makes every test in
 * the assembly run one at a time, because all of them share that singleton and PlayerPrefs.
 */
using ClashOfClickers.Managers;
using UnityEngine;
using Xunit;
using static ClashOfClickers.Documents.User;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Job 1: the boot, started as the player starts it, and the save kept between two starts.
    public class BootTests
    {
        [Fact]
        public void AFreshStartRunsTheTutorialsFirstStep()
        {
            // There is no seed here, so the player stands at the very start: the tutorial's first
            // step is current and the builder HUD menu stays hidden.
            using (var play = new Play())
            {
                // Do returns the screens as text, and the asserts below search it for controller
                // names, so renaming a controller class breaks them.
                var screens = play.Do("screen");

                Assert.Empty(play.Errors);
                Assert.Equal(TutorialState.TAP_SWIPE_ORB_1, UserManager.Instance.CurrentTutorial);
                Assert.Contains("TutorialScreenController", screens);
                Assert.Contains("BuilderScreenController", screens);
                Assert.DoesNotContain("BuilderHUDMenuScreenController", screens);
            }
        }

        [Fact]
        public void SavedProgressIsThereAfterARestartAndADoneTutorialShowsTheBuilder()
        {
            // Only the stage is seeded, yet the test expects the tutorial to read DONE and the
            // full builder HUD to show.
            using (var play = new Play(user => user.SetStage(3)))
            {
                var screens = play.Do("screen");

                Assert.Empty(play.Errors);
                Assert.Equal(TutorialState.DONE, UserManager.Instance.CurrentTutorial);
                Assert.Equal(3, UserManager.Instance.Stage);
                Assert.Contains("BuilderScreenController", screens);
                Assert.Contains("BuilderHUDScreenController", screens);
                Assert.Contains("BuilderHUDMenuScreenController", screens);
                Assert.DoesNotContain("TutorialScreenController", screens);
            }
        }

        [Fact]
        public void AnUnreadableSaveIsLoggedAndNotWrittenOverAtStart()
        {
            using (var play = new Play(user => user.SetStage(3)))
            {
                // The save on disk is spoiled while the game is not saving, as between two starts.
                UserManager.Instance.ActiveSave = false;
                // The save's key gets text that cannot be read, and with ActiveSave off nothing
                // writes over it before the restart.
                PlayerPrefs.SetString("ud", "not a save");
                play.Restart();

                // After the restart an error must be logged and the user falls back to stage 0,
                // while the bad text stays on disk untouched.
                Assert.NotEmpty(play.Errors);
                Assert.Equal(0, UserManager.Instance.Stage);
                Assert.Equal("not a save", PlayerPrefs.GetString("ud"));
            }
        }
    }
}
