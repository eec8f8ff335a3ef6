// Stand-in for AR Foundation's ARRaycastManager: a ray from the AR camera (a child of this object) against the infinite planes of the found planes.
using System.Collections.Generic;
using UnityEngine.XR.ARSubsystems;

namespace UnityEngine.XR.ARFoundation
{
    /// <summary>
    /// Treats every found plane as infinite and returns hits nearest first, for any plane flag and
    /// never for feature points; AR Foundation instead limits hits to a plane's polygon or bounds
    /// when those flags are asked.
    /// </summary>
    public class ARRaycastManager : MonoBehaviour
    {
        public bool Raycast(Vector2 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes = TrackableType.All)
        {
            hitResults.Clear();
            Camera camera = GetComponentInChildren<Camera>();
            if (camera == null || (trackableTypes & TrackableType.Planes) == 0)
            {
                return false;
            }
            Ray ray = camera.ScreenPointToRay(screenPoint);
            foreach (ARPlaneManager manager in Physics.Live<ARPlaneManager>())
            {
                foreach (ARPlane plane in manager.trackables)
                {
                    if (plane != null && new Plane(plane.transform.up, plane.transform.position).Raycast(ray, out float enter))
                    {
                        hitResults.Add(new ARRaycastHit(new Pose(ray.GetPoint(enter), plane.transform.rotation), enter));
                    }
                }
            }
            hitResults.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hitResults.Count > 0;
        }
    }
}
