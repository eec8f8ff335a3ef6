// Stand-in for Unity's PersistentCall: a serialised listener (target, method, optional argument).
using System;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        // Unity's PersistentListenerMode values.
        public const int EventDefined = 0;
        public const int Void = 1;
        public const int ObjectMode = 2;
        public const int Float = 4;
        public const int String = 5;
        public const int Bool = 6;

        public Object target;
        public string methodName;
        public Object objectArgument;
        public string stringArgument;
        public float floatArgument;
        public bool boolArgument;
        public int mode;

        internal void Invoke(object dynamicArgument)
        {
            if (Object.IsNull(target))
            {
                return;
            }
            int count = mode == Void ? 0 : 1;
            // Unity's Int mode, 3, has no case here, so it gets a null argument.
            object arg = mode switch
            {
                EventDefined => dynamicArgument,
                ObjectMode => objectArgument,
                Float => floatArgument,
                String => stringArgument,
                Bool => boolArgument,
                _ => null
            };
            MethodInfo method = null;
            for (Type t = target.GetType(); t is not null && method is null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length == count
                        && (count == 0 || arg is null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        method = m;
                        break;
                    }
                }
            }
            if (method is null)
            {
                Debug.LogError("UnityEvent: no method " + methodName + " on " + target.GetType().Name);
                return;
            }
            Player.Call(method, target, count == 0 ? null : new[] { arg });
        }
    }
}
