// Stand-in for Unity's MeshRenderer: a Renderer for the MeshFilter's mesh (nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
