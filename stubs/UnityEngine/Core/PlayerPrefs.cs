// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json in the data folder, saved on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static readonly object s_Lock = new object();

        static string FilePath => Path.Combine(Player.DataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (s_Store == null)
                {
                    string file = FilePath;
                    s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
                }
                return s_Store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_Lock)
            {
                return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (s_Lock)
            {
                return Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_Lock)
            {
                return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                DeleteKeyLocked(key);
                Data.ints[key] = value;
                Save();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (s_Lock)
            {
                DeleteKeyLocked(key);
                Data.floats[key] = value;
                Save();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                DeleteKeyLocked(key);
                Data.strings[key] = value;
                Save();
            }
        }

        static void DeleteKeyLocked(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
            }
        }

        internal static void ResetState()
        {
            lock (s_Lock)
            {
                s_Store = null;
            }
        }
    }
}
