// Stand-in for Unity's LayerMask: layer names come from ProjectSettings.json beside the app.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct LayerMask
    {
        static string[] s_Layers;

        static string[] Layers
        {
            get
            {
                if (s_Layers == null)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings.json");
                    string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
                    if (File.Exists(file))
                    {
                        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                        if (doc.RootElement.TryGetProperty("layers", out JsonElement list))
                        {
                            layers = new string[list.GetArrayLength()];
                            for (int i = 0; i < layers.Length; i++)
                            {
                                layers[i] = list[i].GetString();
                            }
                        }
                    }
                    s_Layers = layers;
                }
                return s_Layers;
            }
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(Layers, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < Layers.Length ? Layers[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
