// Stand-in for Unity's RenderTexture: a pixel buffer a camera or Graphics.Blit would draw into; `active` is what ReadPixels reads.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        static RenderTexture()
        {
            Player.Resetting += () => active = null;
        }

        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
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
