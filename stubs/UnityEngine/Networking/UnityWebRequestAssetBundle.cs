// Stand-in for Unity's UnityWebRequestAssetBundle: a bundle request that reads (url, version) from Caching's folder, or downloads and stores it there.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(), CachePath = Caching.PathFor(uri, version) };
        }
    }
}
