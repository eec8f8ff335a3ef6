// Stand-in for Unity's Coroutine: a running iterator and what it waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal bool m_EndOfFrame;
        object m_Wait;
        float m_WaitStart;
        int m_ResumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready()
        {
            if (Time.s_Frame < m_ResumeFrame)
            {
                return false;
            }
            try
            {
                switch (m_Wait)
                {
                    case WaitForSeconds w:
                        return Time.time >= m_WaitStart + w.m_Seconds - 1e-4f;
                    case AsyncOperation op:
                        return op.isDone;
                    case CustomYieldInstruction cy:
                        return !cy.keepWaiting;
                    case Coroutine other:
                        return other.m_Done;
                    default:
                        return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                m_Done = true;
                return false;
            }
        }

        internal void Step()
        {
            while (!m_Done)
            {
                if (m_Stack.Count == 0)
                {
                    m_Done = true;
                    return;
                }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = y;
                m_WaitStart = Time.time;
                m_EndOfFrame = y is WaitForEndOfFrame;
                m_ResumeFrame = m_EndOfFrame && Player.s_EofFrame != Time.s_Frame ? Time.s_Frame : Player.NextFrame;
                return;
            }
        }
    }
}
