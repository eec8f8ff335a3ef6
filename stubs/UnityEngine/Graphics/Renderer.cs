// Stand-in for Unity's Renderer: materials; `material` makes this renderer's own copy once, as Unity does.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private Material _sharedMaterial;
        private bool _ownsMaterial;

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set
            {
                _sharedMaterial = value;
                _ownsMaterial = false;
            }
        }

        public Material material
        {
            get
            {
                if (!_ownsMaterial && _sharedMaterial != null)
                {
                    // Unity names this copy with an " (Instance)" suffix; this stub's copy keeps
                    // the source material's name unchanged.
                    _sharedMaterial = new Material(_sharedMaterial);
                    _ownsMaterial = true;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _ownsMaterial = true;
            }
        }
    }
}
