// Stand-in for AR Foundation's TrackableCollection: the trackables a manager holds, with count and foreach.
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public struct TrackableCollection<TTrackable>
    {
        private List<TTrackable> _list;

        internal TrackableCollection(List<TTrackable> list)
        {
            _list = list;
        }

        public int count
        {
            get { return _list.Count; }
        }

        public List<TTrackable>.Enumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
