// Stand-in for Unity's AsyncOperation: something finishing later that coroutines can wait on.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;

        public bool allowSceneActivation = true;

        public virtual bool isDone => m_IsDone;

        internal void Complete()
        {
            m_IsDone = true;
        }
    }
}
