// Stand-in for AR Foundation's ARPlane: a surface the device found.
namespace UnityEngine.XR.ARFoundation
{
    public class ARPlane : MonoBehaviour
    {
    }
}
