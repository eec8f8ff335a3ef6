// Stand-in for Unity's Graphics: Blit copies pixels (nearest-neighbour when the sizes differ).
namespace UnityEngine
{
    /// <summary>
    /// Each destination pixel takes the source pixel at its scaled row and column.
    /// </summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Color32[] src = source.Pixels;
            Color32[] dst = dest.Pixels;
            int sw = source.width, sh = source.height, dw = dest.width, dh = dest.height;
            for (int y = 0; y < dh; y++)
            {
                for (int x = 0; x < dw; x++)
                {
                    dst[y * dw + x] = src[(int)((long)y * sh / dh) * sw + (int)((long)x * sw / dw)];
                }
            }
        }
    }
}
