// Stand-in for Unity's Time: a clock that advances 1/60 s per frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static int s_Frame;
        const float Step = 1f / 60f;

        public static float time => (float)(s_Frame / 60.0);
        public static float realtimeSinceStartup => time;
        public static float deltaTime => Step;
    }
}
