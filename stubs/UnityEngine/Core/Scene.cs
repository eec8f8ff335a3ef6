// Stand-in for Unity's Scene: a handle onto a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal SceneData Data => SceneManager.FindData(m_Handle);

        public string name => Data?.name;

        public bool IsValid() => Data != null;

        /// <summary>
        /// An invalid scene gives an empty array here; Unity throws.
        /// </summary>
        public GameObject[] GetRootGameObjects() => Data?.roots.ToArray() ?? new GameObject[0];

        public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }
}
