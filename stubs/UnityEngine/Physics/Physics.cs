// Stand-in for Unity's Physics: ray casts against the enabled colliders of active objects in the loaded scenes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // As in Unity, the third argument is the maximum distance, so Raycast(ray, out hit, someMask) takes the mask as metres.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = ~(1 << 2))
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Live<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t = c.Hit(ray, out Vector3 normal);
                if (t >= 0f && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = normal, distance = t, collider = c };
                }
            }
            return found;
        }

        // Components of type T on active objects of every loaded scene.
        internal static List<T> Live<T>() where T : Component
        {
            List<T> all = new List<T>();
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            {
                foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).GetRootGameObjects())
                {
                    all.AddRange(root.GetComponentsInChildren<T>());
                }
            }
            return all;
        }
    }
}
