// Stand-in for Unity's Light: only its transform matters here; nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
