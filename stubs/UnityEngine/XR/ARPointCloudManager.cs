// Stand-in for AR Foundation's ARPointCloudManager: the point clouds found (see ARPlaneManager.FindPlane).
using System;
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public class ARPointCloudManager : MonoBehaviour
    {
        public GameObject pointCloudPrefab;
        public event Action<ARPointCloudChangedEventArgs> pointCloudsChanged;
        internal List<ARPointCloud> Clouds = new List<ARPointCloud>();

        public TrackableCollection<ARPointCloud> trackables
        {
            get { return new TrackableCollection<ARPointCloud>(Clouds); }
        }

        internal void RaiseChanged(List<ARPointCloud> added, List<ARPointCloud> removed)
        {
            pointCloudsChanged?.Invoke(new ARPointCloudChangedEventArgs(added, new List<ARPointCloud>(), removed));
        }

        // Removes every point cloud (for ARSession.Reset).
        internal void RemoveAll()
        {
            List<ARPointCloud> removed = new List<ARPointCloud>(Clouds);
            Clouds.Clear();
            foreach (ARPointCloud cloud in removed)
            {
                Destroy(cloud.gameObject);
            }
            RaiseChanged(new List<ARPointCloud>(), removed);
        }
    }
}
