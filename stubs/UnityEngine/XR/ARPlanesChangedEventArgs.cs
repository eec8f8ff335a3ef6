// Stand-in for AR Foundation's ARPlanesChangedEventArgs: the planes added.
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public struct ARPlanesChangedEventArgs
    {
        public List<ARPlane> added { get; private set; }

        public ARPlanesChangedEventArgs(List<ARPlane> added)
        {
            this.added = added;
        }
    }
}
