// Stand-in for Unity's AssetBundleRequest: an asset load from a bundle (done at once here).
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            Complete();
        }
    }
}
