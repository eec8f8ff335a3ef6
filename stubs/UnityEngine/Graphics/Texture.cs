// Stand-in for Unity's Texture: the base of Texture2D, RenderTexture and WebCamTexture.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width
        {
            get { return 0; }
        }

        public virtual int height
        {
            get { return 0; }
        }

        // The pixels, bottom row first; null means a blank picture.
        internal virtual Color32[] Pixels
        {
            get { return null; }
        }
    }
}
