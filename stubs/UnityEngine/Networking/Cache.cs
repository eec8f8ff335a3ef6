// Stand-in for Unity's Cache: the asset-bundle cache folder on disk.
using System.IO;

namespace UnityEngine
{
    public struct Cache
    {
        public long spaceOccupied
        {
            get
            {
                long total = 0;
                if (Directory.Exists(Caching.Folder))
                {
                    foreach (FileInfo file in new DirectoryInfo(Caching.Folder).GetFiles("*", SearchOption.AllDirectories))
                    {
                        total += file.Length;
                    }
                }
                return total;
            }
        }
    }
}
