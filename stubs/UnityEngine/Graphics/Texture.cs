// Stand-in for Unity's Texture: the base of Texture2D, RenderTexture and WebCamTexture; a size and its pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        // The pixels, bottom row first.
        internal Color32[] Pixels { get; private set; }

        internal Texture(int width, int height)
        {
            Resize(width, height);
        }

        // A new size with blank (transparent black) pixels.
        internal void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            Pixels = new Color32[width * height];
        }
    }
}
