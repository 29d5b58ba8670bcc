// Stand-in for UnityEngine.Networking.DownloadHandlerAssetBundle (Unity engine): the downloaded bytes become an AssetBundle,
// kept in (and taken from) Caching when a version is given. For a WWW, a bundle that cannot be opened is the download's error.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly string _name;
        private readonly Hash128 _hash;
        private readonly bool _cached;
        private AssetBundle _assetBundle;

        // Set by WWW: the bundle's error is kept for it instead of logged.
        internal bool KeepsError;
        internal string Error;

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
            Open(bytes);
            return true;
        }

        internal override void Deliver(byte[] body, string url)
        {
            if (_cached)
            {
                Caching.Write(_name, _hash, body);
            }
            Open(body);
            base.Deliver(body, url);
        }

        private void Open(byte[] bytes)
        {
            _assetBundle = KeepsError ? AssetBundle.TryOpen(_name, bytes, out Error) : AssetBundle.Open(_name, bytes);
        }

        protected override byte[] GetData()
        {
            return null;
        }
    }
}
