// Stand-in for Unity's WaitForFixedUpdate: here simply the next frame.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
