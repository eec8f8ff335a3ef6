// Stand-in for AR Foundation's ARPointCloudChangedEventArgs: the point clouds added, updated and removed.
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public struct ARPointCloudChangedEventArgs
    {
        public List<ARPointCloud> added { get; private set; }
        public List<ARPointCloud> updated { get; private set; }
        public List<ARPointCloud> removed { get; private set; }

        public ARPointCloudChangedEventArgs(List<ARPointCloud> added, List<ARPointCloud> updated, List<ARPointCloud> removed)
        {
            this.added = added;
            this.updated = updated;
            this.removed = removed;
        }
    }
}
