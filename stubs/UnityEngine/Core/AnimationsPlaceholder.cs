// Stand-in for Unity's UnityEngine.Animations namespace: nothing in it is used, it only has to exist.
namespace UnityEngine.Animations
{
    internal static class AnimationsPlaceholder
    {
    }
}
