// The start: does the engine's part for this game. It loads the boot scene from the scene table, runs frames of
// virtual game time and reads typed commands on standard input, one a line (README, "Start").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var session = new Session(Path.Combine(Environment.CurrentDirectory, "save"));
            session.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!session.Execute(line, Console.Out)) break;
            }
            session.Stop();
            return 0;
        }
    }

    public class Session
    {
        public const string BootScene = "Boot";

        public Session(string saveFolder)
        {
            Directory.CreateDirectory(saveFolder);
            Application.persistentDataPath = saveFolder;
        }

        // Unity's part at launch: the boot scene, then its first frame.
        public void Start()
        {
            NewProcess();
            Engine.Reset();
            SceneTable.Register();
            SceneManager.LoadScene(BootScene);
            Frames(1);
        }

        // A launch is a new process: the static events of the game and of the device stand-ins hold no listener of an
        // earlier session (the engine's own statics are Engine.Reset's).
        private static void NewProcess()
        {
            var types = new[] { typeof(ScreenManager).Assembly, typeof(AlleTro.Bridge).Assembly }.SelectMany(a => a.GetTypes())
                .Where(t => !t.ContainsGenericParameters && !(t.Namespace ?? "").StartsWith("UnityEngine"));
            foreach (var field in types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly) field.SetValue(null, null);
            }
        }

        public void Stop()
        {
            Engine.Quit();
        }

        // Runs one command; false when the session is over.
        public bool Execute(string line, TextWriter output)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            switch (words[0])
            {
                case "wait":
                    Frames(FramesIn(words[1]));
                    break;
                case "tap":
                case "hold":
                    var target = Find(words[1], output);
                    if (target == null) break;
                    Touch(target, TouchPhase.Began);
                    var press = EventSystem.current.Press(target);
                    Frames(1);
                    for (var i = words[0] == "hold" ? FramesIn(words[2]) : 0; i > 0; i--)
                    {
                        Touch(target, TouchPhase.Stationary);
                        Frames(1);
                    }
                    // The click comes as the finger leaves, when the button is up.
                    Touch(target, TouchPhase.Ended);
                    EventSystem.current.Release(press, target);
                    Frames(1);
                    break;
                case "drag":
                    var from = Find(words[1], output);
                    if (from == null) break;
                    Touch(from, TouchPhase.Began);
                    var drag = EventSystem.current.BeginDrag(from);
                    Frames(1);
                    // What the drag shows (a drop zone) is there to be named once it has begun; an unknown name drops where it began.
                    var to = Find(words[2], output) ?? from;
                    Touch(to, TouchPhase.Moved);
                    EventSystem.current.Drop(drag, to);
                    Frames(1);
                    Touch(to, TouchPhase.Ended);
                    Frames(1);
                    break;
                case "swipe":
                    target = Find(words[1], output);
                    if (target == null) break;
                    Touch(target, TouchPhase.Began);
                    Frames(1);
                    for (var i = 1; i <= SwipeFrames; i++)
                    {
                        _pointer.x += float.Parse(words[2], CultureInfo.InvariantCulture) / SwipeFrames;
                        Touch(target, TouchPhase.Moved);
                        Frames(1);
                    }
                    Touch(target, TouchPhase.Ended);
                    Frames(1);
                    break;
                case "pause":
                case "resume":
                    Engine.Pause(words[0] == "pause");
                    Frames(1);
                    break;
                case "screen":
                    PrintScreens(output);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + line.Trim());
                    break;
            }
            return true;
        }

        private static int FramesIn(string seconds)
        {
            return (int)Math.Ceiling(float.Parse(seconds, CultureInfo.InvariantCulture) / Engine.FrameSeconds - 1e-4);
        }

        private static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Engine.Frame();
                Input.EndFrame();
            }
        }

        // NAME or NAME#N: the N-th (from 0) active object of that name (or path), in scene order.
        private static GameObject Find(string name, TextWriter output)
        {
            var parts = name.Split('#');
            var target = parts.Length == 1 ? GameObject.Find(name) : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(Tree)
                .Where(g => g.activeInHierarchy && ("/" + PathOf(g.transform)).EndsWith("/" + parts[0])).ElementAtOrDefault(int.Parse(parts[1]));
            if (target == null) output.WriteLine("no active object named " + name);
            return target;
        }

        private static IEnumerable<GameObject> Tree(Transform root)
        {
            return new[] { root.gameObject }.Concat(root.Cast<Transform>().SelectMany(Tree));
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        // A swipe's moves, one a frame.
        private const int SwipeFrames = 5;

        // Where the finger is on the screen: a swipe moves it, and the next touch begins where it left.
        private static Vector2 _pointer;

        // The finger is on the object: the touch, the mouse button and the raycasts name it.
        private static void Touch(GameObject target, TouchPhase phase)
        {
            Physics.PointerObject = phase == TouchPhase.Ended ? null : target;
            Input.touches = new[] { new Touch { phase = phase, position = _pointer } };
            Input.mousePosition = _pointer;
            Input.SetMouseButton(0, phase != TouchPhase.Ended);
        }

        // The screens whose view shows, each with the texts it shows.
        public static void PrintScreens(TextWriter output)
        {
            foreach (var screen in UnityEngine.Object.FindObjectsOfType<ScreenController>())
            {
                if (screen.View == null || !screen.View.gameObject.activeInHierarchy) continue;
                output.WriteLine(screen.GetType().Name);
                foreach (var text in screen.View.GetComponentsInChildren<Text>())
                {
                    if (!string.IsNullOrEmpty(text.text)) output.WriteLine("  " + text.name + ": " + text.text);
                }
            }
        }
    }
}
