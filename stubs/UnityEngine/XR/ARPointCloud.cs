// Stand-in for AR Foundation's ARPointCloud: feature points the device found.
namespace UnityEngine.XR.ARFoundation
{
    public class ARPointCloud : MonoBehaviour
    {
    }
}
