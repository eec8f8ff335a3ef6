// Stand-in for Unity's AsyncOperation: something finishing later that coroutines can wait on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        List<Action<AsyncOperation>> m_Completed = new List<Action<AsyncOperation>>();

        public bool allowSceneActivation = true;

        public virtual bool isDone => m_IsDone;

        public virtual float progress => isDone ? 1f : 0f;

        // As in Unity, a handler added after completion runs at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    Player.Safe(() => value(this));
                }
                else
                {
                    m_Completed.Add(value);
                }
            }
            remove => m_Completed.Remove(value);
        }

        // Marks the operation done and raises `completed` (subclasses call it when they finish).
        internal void Complete()
        {
            m_IsDone = true;
            Action<AsyncOperation>[] list = m_Completed.ToArray();
            m_Completed.Clear();
            foreach (Action<AsyncOperation> a in list)
            {
                Player.Safe(() => a(this));
            }
        }
    }
}
