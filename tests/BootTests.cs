using System;
using System.Collections.Generic;
using System.IO;
using ClashOfClickers.Managers;
using Player;
using UnityEngine;
using Xunit;
using static ClashOfClickers.Documents.User;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Job 1: the boot, started as the player starts it, and the save kept between two starts.
    public class BootTests : IDisposable
    {
        private readonly string _saveFolder = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_saveFolder, true);
        }

        // Boots and checks that nothing went wrong on the way: no error or exception in the log.
        private string Boot()
        {
            var errors = new List<string>();
            Action<LogType, string> watch = (type, text) =>
            {
                if (type == LogType.Error || type == LogType.Exception) errors.Add(text);
            };
            Debug.logMessage += watch;
            var session = new Session(_saveFolder);
            session.Start();
            var output = new StringWriter();
            session.Execute("wait 10", output);
            session.Execute("screen", output);
            Debug.logMessage -= watch;
            Assert.Empty(errors);
            return output.ToString();
        }

        [Fact]
        public void AFreshStartRunsTheTutorialsFirstStep()
        {
            var screens = Boot();

            Assert.Equal(TutorialState.TAP_SWIPE_ORB_1, UserManager.Instance.CurrentTutorial);
            Assert.Contains("TutorialScreenController", screens);
            Assert.Contains("BuilderScreenController", screens);
            Assert.DoesNotContain("BuilderHUDMenuScreenController", screens);
        }

        [Fact]
        public void SavedProgressIsThereAfterARestartAndADoneTutorialShowsTheBuilder()
        {
            Boot();
            UserManager.Instance.CurrentTutorial = TutorialState.DONE;
            UserManager.Instance.SetStage(3);
            UserManager.Instance.SavePlayerData(true);

            var screens = Boot();

            Assert.Equal(TutorialState.DONE, UserManager.Instance.CurrentTutorial);
            Assert.Equal(3, UserManager.Instance.Stage);
            Assert.Contains("BuilderScreenController", screens);
            Assert.Contains("BuilderHUDScreenController", screens);
            Assert.Contains("BuilderHUDMenuScreenController", screens);
            Assert.DoesNotContain("TutorialScreenController", screens);
        }
    }
}
