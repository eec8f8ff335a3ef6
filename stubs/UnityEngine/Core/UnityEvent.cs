// Stand-in for Unity's UnityEvent and UnityEvent<T0>: persistent calls first, then runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Calls.Add(call);

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in m_Calls.ToArray())
            {
                Player.Safe(() => a());
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// This stub has no AddListener, unlike Unity, so this list stays empty and Invoke runs
        /// only the persistent calls.
        /// </summary>
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        internal override int DefaultMode => PersistentCall.EventDefined;

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> a in m_Calls.ToArray())
            {
                Player.Safe(() => a(arg0));
            }
        }
    }
}
