// Stand-in for Unity's immediate-mode GUI: Label records its text instead of drawing it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        // Stand-in only: the texts drawn by Label during the current (or last drawn) frame.
        public static List<string> Labels = new List<string>();
        private static int s_frame = -1;

        static GUI()
        {
            Player.Resetting += () =>
            {
                Labels.Clear();
                s_frame = -1;
            };
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (Time.frameCount != s_frame)
            {
                Labels.Clear();
                s_frame = Time.frameCount;
            }
            Labels.Add(text);
        }
    }
}
