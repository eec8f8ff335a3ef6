// Stand-in for Unity's AudioSource: Play() only logs.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Debug.Log("AudioSource.Play");
        }
    }
}
