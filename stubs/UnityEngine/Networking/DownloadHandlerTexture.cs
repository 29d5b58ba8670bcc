// Stand-in for UnityEngine.Networking.DownloadHandlerTexture (Unity engine): the downloaded image becomes a Texture2D of its size.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private byte[] _data;
        private Texture2D _texture;

        public Texture2D texture
        {
            get
            {
                if (_texture == null && _data != null)
                {
                    // Data that is no image gives a small texture, as Unity's placeholder is.
                    _texture = new Texture2D(8, 8);
                    _texture.LoadImage(_data);
                }
                return _texture;
            }
        }

        internal override void Deliver(byte[] body, string url)
        {
            _data = body;
            base.Deliver(body, url);
        }

        protected override byte[] GetData()
        {
            return _data;
        }
    }
}
