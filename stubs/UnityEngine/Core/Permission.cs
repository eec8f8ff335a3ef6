// Stand-in for Unity's UnityEngine.Android.Permission: a permission table, granted unless set otherwise.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public struct Permission
    {
        static readonly Dictionary<string, bool> s_Table = new Dictionary<string, bool>();

        public static void Set(string permission, bool granted)
        {
            lock (s_Table)
            {
                s_Table[permission] = granted;
            }
        }

        public static bool HasUserAuthorizedPermission(string permission)
        {
            lock (s_Table)
            {
                return !s_Table.TryGetValue(permission, out bool granted) || granted;
            }
        }

        // The answer comes from the table; as when the phone's dialog closes, the app loses and regains focus next frame.
        public static void RequestUserPermission(string permission)
        {
            Player.RequestFocusCycle();
        }

        internal static void ResetState()
        {
            lock (s_Table)
            {
                s_Table.Clear();
            }
        }
    }
}
