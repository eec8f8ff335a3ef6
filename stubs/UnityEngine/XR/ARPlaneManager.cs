// Stand-in for AR Foundation's ARPlaneManager: the planes found; the device "finds" one when the host or a test calls FindPlane.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public class ARPlaneManager : ARTrackableManager<ARPlane>
    {
        public GameObject planePrefab;
        public event Action<ARPlanesChangedEventArgs> planesChanged;

        // Stand-in only: every active, enabled plane manager finds a plane at point (and its point-cloud manager a cloud there).
        public static void FindPlane(Vector3 point)
        {
            foreach (ARPlaneManager manager in Physics.Live<ARPlaneManager>())
            {
                if (!manager.isActiveAndEnabled)
                {
                    continue;
                }
                manager.Add(manager.planePrefab, "AR Plane", point);
                ARPointCloudManager clouds = manager.GetComponent<ARPointCloudManager>();
                if (clouds != null)
                {
                    clouds.Add(clouds.pointCloudPrefab, "AR Point Cloud", point);
                }
            }
        }

        internal override void RaiseChanged(List<ARPlane> added)
        {
            planesChanged?.Invoke(new ARPlanesChangedEventArgs(added));
        }
    }
}
