// Stand-in for Unity's MeshFilter: holds the mesh a renderer would draw.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        [SerializeField]
        private Mesh _mesh;

        public Mesh mesh
        {
            get { return _mesh; }
            set { _mesh = value; }
        }
    }
}
