// Stand-in for Unity's Resources: loads assets from the Resources folder beside the app (JSON and PNG files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path, systemTypeInstance);
            if (file == null)
            {
                return null;
            }
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
            string key = file + "|" + (image ? systemTypeInstance.FullName : "");
            if (!s_Cache.TryGetValue(key, out Object asset) || Object.IsNull(asset))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (image)
                {
                    asset = AssetJson.ReadImage(File.ReadAllBytes(file), name, systemTypeInstance);
                }
                else if (ext == ".json")
                {
                    asset = AssetJson.Read(JsonDocument.Parse(File.ReadAllText(file)).RootElement, name);
                }
                else
                {
                    return null;
                }
                s_Cache[key] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static string FindFile(string path, Type wanted)
        {
            string dir = Root;
            string[] parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || !Directory.Exists(dir))
            {
                return null;
            }
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null)
                {
                    return null;
                }
            }
            string last = parts[parts.Length - 1];
            List<string> files = Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal).ToList();
            if (files.Count == 0)
            {
                return null;
            }
            bool wantsImage = wanted.Name == "Sprite" || wanted.Name.StartsWith("Texture");
            string json = files.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
            string other = files.FirstOrDefault(f => !f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
            return wantsImage ? other ?? json : json ?? other;
        }

        /// <summary>
        /// The returned operation is already complete and nothing is freed, not even the cache;
        /// Unity unloads unreferenced assets over time.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ResetState()
        {
            s_Cache.Clear();
        }
    }
}
