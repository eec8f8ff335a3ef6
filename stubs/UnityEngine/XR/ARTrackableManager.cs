// Stand-in for AR Foundation's ARTrackableManager: the base of the plane and point-cloud managers, holding what the device found.
using System.Collections.Generic;

namespace UnityEngine.XR.ARFoundation
{
    public abstract class ARTrackableManager<TTrackable> : MonoBehaviour where TTrackable : Component
    {
        private List<TTrackable> _found = new List<TTrackable>();

        public TrackableCollection<TTrackable> trackables
        {
            get { return new TrackableCollection<TTrackable>(_found); }
        }

        // Raises the manager's changed event.
        internal abstract void RaiseChanged(List<TTrackable> added);

        // A trackable found at point: a copy of the prefab (or a bare object) under this object.
        internal void Add(GameObject prefab, string name, Vector3 point)
        {
            GameObject go = prefab != null ? Instantiate(prefab, transform) : new GameObject(name);
            go.transform.SetParent(transform, true);
            go.transform.position = point;
            TTrackable trackable = go.GetComponent<TTrackable>();
            if (trackable == null)
            {
                trackable = go.AddComponent<TTrackable>();
            }
            _found.Add(trackable);
            RaiseChanged(new List<TTrackable> { trackable });
        }

        // Removes every trackable (for ARSession.Reset).
        internal void RemoveAll()
        {
            foreach (TTrackable trackable in _found)
            {
                Destroy(trackable.gameObject);
            }
            _found.Clear();
        }
    }
}
