// Stand-in for Unity's Cache: a cache folder on disk (Caching's asset bundles; the SDWebImage replacement's pictures too).
using System.IO;

namespace UnityEngine
{
    public struct Cache
    {
        public string path { get; private set; }

        // Stand-in only: the cache kept in that folder.
        public Cache(string path)
        {
            this.path = path;
        }

        // Bytes on disk.
        public long spaceOccupied
        {
            get
            {
                long total = 0;
                if (Directory.Exists(path))
                {
                    foreach (FileInfo file in new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories))
                    {
                        total += file.Length;
                    }
                }
                return total;
            }
        }

        public bool ClearCache()
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            return true;
        }
    }
}
