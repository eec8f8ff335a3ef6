// Stand-in for Unity's DownloadHandlerAssetBundle: turns a downloaded bundle (one JSON object of assets) into an AssetBundle.
namespace UnityEngine.Networking
{
    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        private AssetBundle _bundle;

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            DownloadHandlerAssetBundle handler = www.downloadHandler as DownloadHandlerAssetBundle;
            if (handler == null || handler.data == null)
            {
                return null;
            }
            if (handler._bundle == null)
            {
                handler._bundle = new AssetBundle(handler.data);
            }
            return handler._bundle;
        }
    }
}
