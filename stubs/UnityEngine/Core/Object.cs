// Stand-in for Unity's Object: base of every engine object, with Unity's null rules and Instantiate/Destroy.
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID;
        internal bool m_Destroyed;
        string m_Name = "";

        public Object()
        {
            m_InstanceID = Interlocked.Increment(ref s_NextId);
        }

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        /// <summary>
        /// Gives only the name, while Unity's Object.ToString also adds the type name in
        /// parentheses.
        /// </summary>
        public override string ToString() => name;

        internal static bool IsNull(Object o) => (object)o is null || o.m_Destroyed;

        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = Interlocked.Increment(ref s_NextId);
            copy.m_Destroyed = false;
            return copy;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Player.ScheduleDestroy(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored, while Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            Player.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go) || go.m_Scene is null)
            {
                return;
            }
            go = go.transform.root.gameObject;
            go.m_Scene.roots.Remove(go);
            SceneManagement.SceneData ddol = SceneManagement.SceneManager.DontDestroyScene;
            ddol.roots.Add(go);
            go.SetSceneTree(ddol);
        }
    }
}
