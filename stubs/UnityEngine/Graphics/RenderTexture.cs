// Stand-in for Unity's RenderTexture: a pixel buffer a camera or Graphics.Blit would draw into; `active` is what ReadPixels reads.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        private int _width;
        private int _height;
        private Color32[] _pixels;

        static RenderTexture()
        {
            Player.Resetting += () => active = null;
        }

        public RenderTexture(int width, int height, int depth)
        {
            _width = width;
            _height = height;
            _pixels = new Color32[width * height];
        }

        public override int width
        {
            get { return _width; }
        }

        public override int height
        {
            get { return _height; }
        }

        internal override Color32[] Pixels
        {
            get { return _pixels; }
        }

        public bool Create()
        {
            return true;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }
}
