// Stand-in for Unity's UnityWebRequestAsyncOperation: what SendWebRequest returns; done when its request is.
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; private set; }

        // Unity's AsyncOperation.completed: raised on the main thread when the request is done.
        public event Action<AsyncOperation> completed;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }

        internal void RaiseCompleted()
        {
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
