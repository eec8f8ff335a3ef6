// Stand-in for Unity's Selectable: the base of the UI controls; only `interactable`.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }
}
