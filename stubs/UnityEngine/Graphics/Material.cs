// Stand-in for Unity's Material: name, colour, shader name, main texture and per-property texture tiling.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>
        /// Unity holds a Shader object here; this stub keeps only the shader's name as a string.
        /// </summary>
        public string shader;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
            mainTexture = source.mainTexture;
            _scales = new Dictionary<string, Vector2>(source._scales);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Vector2 mainTextureScale
        {
            get { return _scales.TryGetValue("_MainTex", out Vector2 v) ? v : Vector2.one; }
            set { SetTextureScale("_MainTex", value); }
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            _scales[name] = value;
        }
    }
}
