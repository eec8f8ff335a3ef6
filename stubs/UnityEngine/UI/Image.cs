// Stand-in for Unity's UI Image: shows a sprite, or the override sprite when one is set.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        private Sprite _overrideSprite;

        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : sprite; }
            set { _overrideSprite = value; }
        }
    }
}
