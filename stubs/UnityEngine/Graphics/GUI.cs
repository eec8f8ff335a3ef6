// Stand-in for Unity's immediate-mode GUI: Label records its text instead of drawing it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        // Stand-in only: the texts drawn by Label during the last OnGUI pass; the player clears it
        // before each pass.
        public static List<string> Labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Labels.Add(text);
        }
    }
}
