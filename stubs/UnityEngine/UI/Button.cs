// Stand-in for Unity's UI Button: onClick, fired by the stand-in-only Press().
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // Stand-in only: a tap on the button.
        public void Press()
        {
            if (interactable && isActiveAndEnabled)
                onClick.Invoke();
        }
    }
}
