// Stand-in for Unity's Input: keys pressed for one frame, touches and gyroscope set by the host or tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        public static Gyroscope gyro { get; private set; } = new Gyroscope();

        /// <summary>
        /// Sees only keys queued through PressKey, never a real keyboard.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        public static int touchCount => s_Touches.Length;

        public static Touch GetTouch(int index) => s_Touches[index];

        public static void PressKey(KeyCode key)
        {
            lock (s_Pending)
            {
                s_Pending.Add(key);
            }
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        internal static void BeginFrame()
        {
            lock (s_Pending)
            {
                s_Down.UnionWith(s_Pending);
                s_Pending.Clear();
            }
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
        }

        internal static void ResetState()
        {
            lock (s_Pending)
            {
                s_Pending.Clear();
            }
            s_Down.Clear();
            s_Touches = new Touch[0];
            gyro = new Gyroscope();
        }
    }
}
