// Stand-in for Unity's Mesh: vertex, uv and triangle arrays (copied in and out, as Unity does) and face-averaged normals.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private int[] _triangles = new int[0];
        private Vector3[] _normals = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set { _triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { _normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public void RecalculateNormals()
        {
            Vector3[] sum = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                Vector3 n = Unit(Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]));
                sum[a] += n;
                sum[b] += n;
                sum[c] += n;
            }
            for (int i = 0; i < sum.Length; i++)
            {
                sum[i] = Unit(sum[i]);
            }
            _normals = sum;
        }

        private static Vector3 Unit(Vector3 v)
        {
            float m = v.magnitude;
            return m > 1e-12f ? new Vector3(v.x / m, v.y / m, v.z / m) : Vector3.zero;
        }
    }
}
