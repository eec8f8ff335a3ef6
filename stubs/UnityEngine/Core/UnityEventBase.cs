// Stand-in for Unity's UnityEventBase: the serialised persistent calls of an event.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal virtual int DefaultMode => PersistentCall.Void;

        /// <summary>
        /// Unity has no such methods on UnityEventBase: persistent calls come from the editor or
        /// UnityEditor.Events.UnityEventTools, whose methods take a delegate rather than a method
        /// name.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            // A method without parameters is a Void call, as the editor makes for it.
            bool isVoid = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, mode = isVoid ? PersistentCall.Void : DefaultMode });
        }

        public void AddPersistentListener(Object target, string methodName, Object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = argument, mode = PersistentCall.ObjectMode });
        }

        public void AddPersistentListener(Object target, string methodName, bool argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, boolArgument = argument, mode = PersistentCall.Bool });
        }

        public void AddPersistentListener(Object target, string methodName, string argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, stringArgument = argument, mode = PersistentCall.String });
        }

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke(dynamicArgument);
            }
        }
    }
}
