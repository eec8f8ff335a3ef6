// Stand-in for AR Foundation's ARRaycastHit: where an AR ray met a plane.
namespace UnityEngine.XR.ARFoundation
{
    public struct ARRaycastHit
    {
        public Pose pose { get; private set; }
        public float distance { get; private set; }

        internal ARRaycastHit(Pose pose, float distance)
        {
            this.pose = pose;
            this.distance = distance;
        }
    }
}
