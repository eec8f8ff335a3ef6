// Stand-in for Unity's MonoBehaviour: script base with coroutines and Invoke; messages are found by name.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// StartCoroutine runs the routine's first step at once, as Unity does, while Invoke queues the
    /// call on Player.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_GameObject is null || !m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Player.s_Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            Player.AddInvoke(this, methodName, time);
        }
    }
}
