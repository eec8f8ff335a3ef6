// Stand-in for Unity's Caching: asset bundles kept on disk under the data folder's UnityCache, one file per URL hash and version.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }

        public static Cache defaultCache
        {
            get { return new Cache(Path.Combine(Player.DataPath, "UnityCache")); }
        }

        internal static string PathFor(string url, uint version)
        {
            return Path.Combine(defaultCache.path, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))) + "_" + version);
        }

        public static bool ClearCache()
        {
            return defaultCache.ClearCache();
        }
    }
}
