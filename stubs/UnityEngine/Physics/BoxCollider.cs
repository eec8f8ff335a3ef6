// Stand-in for Unity's BoxCollider: a box (center ± size/2 in the object's local space) that physics rays can hit.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // Slab test in local space; the local direction keeps the transform's scale, so t stays a world distance.
        // A ray starting inside the box does not hit it, as in Unity.
        internal override float Hit(Ray ray, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float min = center[i] - size[i] * 0.5f, max = center[i] + size[i] * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min || o[i] > max)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = Mathf.Min(far, t2);
            }
            if (axis < 0 || near > far || near < 0f)
            {
                return -1f;
            }
            Vector3 local = Vector3.zero;
            local[axis] = d[axis] > 0 ? -1f : 1f;
            normal = transform.TransformDirection(local);
            return near;
        }
    }
}
