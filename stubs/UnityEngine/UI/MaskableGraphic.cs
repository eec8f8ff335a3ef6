// Stand-in for Unity's MaskableGraphic: a Graphic that a mask can clip (no masking here).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
