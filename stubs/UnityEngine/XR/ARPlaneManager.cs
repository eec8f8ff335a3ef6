// Stand-in for AR Foundation's ARPlaneManager: the planes found; the device "finds" one when the host or a test calls FindPlane.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public class ARPlaneManager : MonoBehaviour
    {
        public GameObject planePrefab;
        public event Action<ARPlanesChangedEventArgs> planesChanged;
        internal List<ARPlane> Planes = new List<ARPlane>();

        public TrackableCollection<ARPlane> trackables
        {
            get { return new TrackableCollection<ARPlane>(Planes); }
        }

        // Stand-in only: every active, enabled plane manager finds a plane at point (and its point-cloud manager a cloud there).
        public static void FindPlane(Vector3 point)
        {
            foreach (ARPlaneManager manager in Physics.Live<ARPlaneManager>())
            {
                if (!manager.isActiveAndEnabled)
                {
                    continue;
                }
                ARPlane plane = Spawn<ARPlane>(manager.planePrefab, "AR Plane", manager.transform, point);
                manager.Planes.Add(plane);
                manager.planesChanged?.Invoke(new ARPlanesChangedEventArgs(new List<ARPlane> { plane }, new List<ARPlane>(), new List<ARPlane>()));
                ARPointCloudManager clouds = manager.GetComponent<ARPointCloudManager>();
                if (clouds != null)
                {
                    ARPointCloud cloud = Spawn<ARPointCloud>(clouds.pointCloudPrefab, "AR Point Cloud", manager.transform, point);
                    clouds.Clouds.Add(cloud);
                    clouds.RaiseChanged(new List<ARPointCloud> { cloud }, new List<ARPointCloud>());
                }
            }
        }

        internal static T Spawn<T>(GameObject prefab, string name, Transform parent, Vector3 point) where T : Component
        {
            GameObject go = prefab != null ? Instantiate(prefab, parent) : new GameObject(name);
            go.transform.SetParent(parent, true);
            go.transform.position = point;
            T trackable = go.GetComponent<T>();
            return trackable != null ? trackable : go.AddComponent<T>();
        }

        // Removes every plane (for ARSession.Reset).
        internal void RemoveAll()
        {
            List<ARPlane> removed = new List<ARPlane>(Planes);
            Planes.Clear();
            foreach (ARPlane plane in removed)
            {
                Destroy(plane.gameObject);
            }
            planesChanged?.Invoke(new ARPlanesChangedEventArgs(new List<ARPlane>(), new List<ARPlane>(), removed));
        }
    }
}
