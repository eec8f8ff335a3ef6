// Stand-in for Unity's HeaderAttribute: an inspector heading only.
namespace UnityEngine
{
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
