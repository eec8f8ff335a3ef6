// Stand-in for Unity's EventTrigger: calls the entries whose event type matches (the end of a drag only).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        EndDrag = 14
    }

    /// <summary>
    /// Handles end of drag only; Unity's handles every event type.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            for (int i = 0; i < triggers.Count; i++)
            {
                if (triggers[i].eventID == id && triggers[i].callback != null)
                    triggers[i].callback.Invoke(eventData);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.EndDrag, eventData);
        }
    }
}
