// Stand-in for UnityEngine.Networking.UploadHandler and UploadHandlerRaw (Unity engine): the body a UnityWebRequest sends.
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] _data;

        public byte[] data
        {
            get { return _data; }
        }

        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            _data = data;
        }
    }
}
