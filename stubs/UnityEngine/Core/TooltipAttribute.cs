// Stand-in for Unity's TooltipAttribute: an inspector hint only.
namespace UnityEngine
{
    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
