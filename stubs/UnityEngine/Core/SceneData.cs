// Stand-in for Unity's loaded-scene record (internal): a name, a handle and the root objects.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        public string name;
        public int handle;
        public readonly List<GameObject> roots = new List<GameObject>();
    }
}
