// Stand-in for Unity's GUIStyle: the look a GUI label would be drawn with.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }
}
