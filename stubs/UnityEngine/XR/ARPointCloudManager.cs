// Stand-in for AR Foundation's ARPointCloudManager: the point clouds found (see ARPlaneManager.FindPlane).
using System;
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public class ARPointCloudManager : ARTrackableManager<ARPointCloud>
    {
        public GameObject pointCloudPrefab;
        public event Action<ARPointCloudChangedEventArgs> pointCloudsChanged;

        internal override void RaiseChanged(List<ARPointCloud> added)
        {
            pointCloudsChanged?.Invoke(new ARPointCloudChangedEventArgs(added));
        }
    }
}
