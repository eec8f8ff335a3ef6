// Stand-in for Unity's asset import: reads the JSON and PNG assets of Resources and asset bundles (meshes, materials, prefabs, textures, sprites).
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class AssetJson
    {
        public static Object Read(JsonElement e, string name)
        {
            string type = e.TryGetProperty("type", out JsonElement t) ? t.GetString() : null;
            Object asset;
            if (type == "Mesh")
            {
                Mesh mesh = new Mesh();
                JsonElement v = e.GetProperty("vertices");
                Vector3[] vertices = new Vector3[v.GetArrayLength()];
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i] = new Vector3(v[i][0].GetSingle(), v[i][1].GetSingle(), v[i][2].GetSingle());
                }
                mesh.vertices = vertices;
                if (e.TryGetProperty("uv", out JsonElement u))
                {
                    Vector2[] uv = new Vector2[u.GetArrayLength()];
                    for (int i = 0; i < uv.Length; i++)
                    {
                        uv[i] = new Vector2(u[i][0].GetSingle(), u[i][1].GetSingle());
                    }
                    mesh.uv = uv;
                }
                if (e.TryGetProperty("triangles", out JsonElement tr))
                {
                    int[] triangles = new int[tr.GetArrayLength()];
                    for (int i = 0; i < triangles.Length; i++)
                    {
                        triangles[i] = tr[i].GetInt32();
                    }
                    mesh.triangles = triangles;
                }
                asset = mesh;
            }
            else if (type == "Material" || (type == null && e.TryGetProperty("shader", out _)))
            {
                // Resources' material files may leave out "type": a shader marks them.
                Material material = new Material();
                if (e.TryGetProperty("name", out JsonElement n))
                {
                    material.name = n.GetString();
                }
                if (e.TryGetProperty("color", out JsonElement c))
                {
                    material.color = new Color(c[0].GetSingle(), c[1].GetSingle(), c[2].GetSingle(), c.GetArrayLength() > 3 ? c[3].GetSingle() : 1f);
                }
                if (e.TryGetProperty("shader", out JsonElement s))
                {
                    material.shader = s.GetString();
                }
                asset = material;
            }
            else
            {
                asset = PrefabJson.Read(e);
            }
            if (name != null)
            {
                asset.name = name;
            }
            return asset;
        }

        public static Object ReadImage(byte[] png, string name, Type wanted)
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(png);
            texture.name = name;
            if (wanted != typeof(Sprite))
            {
                return texture;
            }
            // Unlike Unity's Sprite.Create, which stores the pivot, this stub keeps only the
            // texture and rect, so the centre pivot passed here is dropped.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
