// Stand-in for the Unity engine's Input. The player sets the input of each frame here (touches,
// mouse position, buttons and keys through SetMouseButton and SetKey) and calls EndFrame after the
// frame, which clears what lasts a single frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<int> ButtonsHeld = new HashSet<int>();
        private static readonly HashSet<int> ButtonsDown = new HashSet<int>();
        private static readonly HashSet<int> ButtonsUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();

        /// <summary>
        /// Unity's touches can't be set; here the player assigns them, and a touch keeps whatever
        /// phase it was given, since nothing moves Began on to Moved or Stationary as Unity does.
        /// </summary>
        public static Touch[] touches { get; set; } = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static Gyroscope gyro { get; } = new Gyroscope();

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return ButtonsHeld.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ButtonsDown.Contains(button);
        }

        public static bool GetKey(KeyCode key)
        {
            return KeysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return KeysUp.Contains(key);
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (held && ButtonsHeld.Add(button))
            {
                ButtonsDown.Add(button);
            }
            else if (!held && ButtonsHeld.Remove(button))
            {
                ButtonsUp.Add(button);
            }
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held && KeysHeld.Add(key))
            {
                KeysDown.Add(key);
            }
            else if (!held && KeysHeld.Remove(key))
            {
                KeysUp.Add(key);
            }
        }

        // Presses and releases last one frame; a touch that ended leaves with its frame.
        public static void EndFrame()
        {
            ButtonsDown.Clear();
            ButtonsUp.Clear();
            KeysDown.Clear();
            KeysUp.Clear();
            var left = new List<Touch>();
            foreach (Touch touch in touches)
            {
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                {
                    left.Add(touch);
                }
            }
            touches = left.ToArray();
        }
    }
}
