// Stand-in for Unity's Collider: a shape physics rays can hit.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        // The distance along the ray to this shape, or a negative number for a miss.
        internal virtual float Hit(Ray ray, out Vector3 normal)
        {
            normal = Vector3.zero;
            return -1f;
        }
    }
}
