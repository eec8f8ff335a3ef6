// Stand-in for Unity's KeyCode: the keys the app and host press.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}
