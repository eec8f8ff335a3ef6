// Stand-in for AR Foundation's ARSession: Reset forgets every plane and point cloud found so far.
namespace UnityEngine.XR.ARFoundation
{
    public class ARSession : MonoBehaviour
    {
        public void Reset()
        {
            foreach (ARPlaneManager planes in Physics.Live<ARPlaneManager>())
            {
                planes.RemoveAll();
            }
            foreach (ARPointCloudManager clouds in Physics.Live<ARPointCloudManager>())
            {
                clouds.RemoveAll();
            }
        }
    }
}
