// Stand-in for AR Foundation's ARPointCloudChangedEventArgs: the point clouds added.
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public struct ARPointCloudChangedEventArgs
    {
        public List<ARPointCloud> added { get; private set; }

        public ARPointCloudChangedEventArgs(List<ARPointCloud> added)
        {
            this.added = added;
        }
    }
}
