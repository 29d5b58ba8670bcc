// Stand-in for UnityEngine.Networking.DownloadHandlerAssetBundle (Unity engine): the downloaded bytes become an AssetBundle,
// kept in (and taken from) Caching when a version is given.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly string _name;
        private readonly Hash128 _hash;
        private readonly bool _cached;
        private AssetBundle _assetBundle;

        /// <summary>
        /// The crc argument is ignored by all three constructors. Unity checks a non-zero CRC
        /// against the downloaded bundle and fails the load when they do not match.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc)
        {
            _name = Caching.BundleName(url);
        }

        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc)
        {
            _name = Caching.BundleName(url);
            _hash = hash;
            _cached = true;
        }

        internal DownloadHandlerAssetBundle(string url, CachedAssetBundle cachedBundle, uint crc)
        {
            _name = cachedBundle.name;
            _hash = cachedBundle.hash;
            _cached = true;
        }

        public AssetBundle assetBundle
        {
            get { return _assetBundle; }
        }

        internal bool TryLoadFromCache()
        {
            byte[] bytes = _cached ? Caching.Read(_name, _hash) : null;
            if (bytes == null)
            {
                return false;
            }
            _assetBundle = AssetBundle.Open(_name, bytes);
            return true;
        }

        internal override void Deliver(byte[] body, string url)
        {
            if (_cached)
            {
                Caching.Write(_name, _hash, body);
            }
            _assetBundle = AssetBundle.Open(_name, body);
            base.Deliver(body, url);
        }

        protected override byte[] GetData()
        {
            return null;
        }
    }
}
