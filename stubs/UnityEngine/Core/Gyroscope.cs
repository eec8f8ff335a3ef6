// Stand-in for Unity's Gyroscope: gravity is settable; (0, -1, 0) is a phone held upright.
namespace UnityEngine
{
    public class Gyroscope
    {
        public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
        public bool enabled { get; set; }
    }
}
