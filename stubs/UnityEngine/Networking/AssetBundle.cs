// Stand-in for Unity's AssetBundle: a JSON object mapping asset names to assets, each read (by AssetJson) when first loaded.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static List<AssetBundle> s_loaded = new List<AssetBundle>();

        private JsonElement _root;
        private Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        static AssetBundle()
        {
            Player.Resetting += () => s_loaded.Clear();
        }

        internal AssetBundle(byte[] data)
        {
            _root = JsonDocument.Parse(data).RootElement;
            s_loaded.Add(this);
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            Object asset;
            if (!_assets.TryGetValue(name, out asset))
            {
                foreach (JsonProperty p in _root.EnumerateObject())
                {
                    if (string.Equals(p.Name, name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        asset = AssetJson.Read(p.Value, p.Name);
                        _assets[name] = asset;
                        break;
                    }
                }
            }
            return new AssetBundleRequest(asset);
        }

        /// <summary>
        /// The bundle itself stays usable, so a later LoadAssetAsync reads its assets again, unlike
        /// Unity, where Unload frees the bundle itself.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in _assets.Values)
                {
                    DestroyImmediate(asset, true);
                }
            }
            _assets.Clear();
            s_loaded.Remove(this);
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in s_loaded.ToArray())
            {
                bundle.Unload(unloadAllObjects);
            }
        }
    }
}
