using System;
using System.Collections.Generic;
using System.IO;
using ClashOfClickers.Managers;
using Player;
using UnityEngine;
using static ClashOfClickers.Documents.User;

namespace Game.Tests
{
    // Starts the game as the player does, on a save of its own, and drives it with the player's commands. The game's
    // errors and exceptions are kept in Errors.
    public sealed class Play : IDisposable
    {
        private readonly string _saveFolder = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _errors = new List<string>();
        private Session _session;

        // A fresh save; or, with setUp, a save whose tutorial is done and that setUp sets through the game's own
        // code (as ../shared/tools/mksave does), saved, then a new start on it.
        public Play(Action<UserManager> setUp = null)
        {
            Debug.logMessage += Watch;
            Start();
            if (setUp == null) return;
            UserManager.Instance.CurrentTutorial = TutorialState.DONE;
            setUp(UserManager.Instance);
            UserManager.Instance.SavePlayerData(true);
            Restart();
        }

        public IReadOnlyList<string> Errors
        {
            get { return _errors; }
        }

        // Quits and starts again on the same save.
        public void Restart()
        {
            _session.Stop();
            Start();
        }

        // Runs the player's commands, one an argument, and returns what they print.
        public string Do(params string[] commands)
        {
            var output = new StringWriter();
            foreach (var command in commands) _session.Execute(command, output);
            return output.ToString();
        }

        // Runs the game a tenth of a second at a time until the condition holds, for at most that long.
        public bool WaitFor(Func<bool> condition, float seconds)
        {
            for (var t = 0f; t < seconds && !condition(); t += 0.1f) Do("wait 0.1");
            return condition();
        }

        public void Dispose()
        {
            Debug.logMessage -= Watch;
            Directory.Delete(_saveFolder, true);
        }

        private void Start()
        {
            _session = new Session(_saveFolder);
            _session.Start();
            Do("wait 10");
        }

        private void Watch(LogType type, string text)
        {
            if (type == LogType.Error || type == LogType.Exception) _errors.Add(text);
        }
    }
}
