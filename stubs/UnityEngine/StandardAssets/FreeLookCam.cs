// Stand-in for Standard Assets' FreeLookCam: holds the tilt limits the scripts set; it moves nothing.
namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : UnityEngine.MonoBehaviour
    {
        public float m_TiltMax = 75f;
        public float m_TiltMin = 45f;
        public bool m_LockYAxis = false;
    }
}
