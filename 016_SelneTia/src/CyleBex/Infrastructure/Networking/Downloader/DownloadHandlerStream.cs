using System.IO;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
    /// <summary>
    /// Writes what a download receives into a stream, as it arrives. A handler that owns its
    /// stream closes it when the handler is disposed; otherwise the caller keeps it.
    /// </summary>
    public class DownloadHandlerStream : DownloadHandlerScript
    {
        private readonly bool _ownsStream;

        public DownloadHandlerStream(Stream stream, bool ownsStream = true)
        {
            Stream = stream;
            _ownsStream = ownsStream;
        }

        public Stream Stream { get; private set; }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            Stream.Write(data, 0, dataLength);
            return true;
        }

        protected override void CompleteContent()
        {
            Stream.Flush();
        }

        public override void Dispose()
        {
            if (_ownsStream)
            {
                Stream.Dispose();
            }
        }
    }
}
