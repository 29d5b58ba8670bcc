// Stand-in for UnityEngine.Networking.DownloadHandler, DownloadHandlerBuffer and DownloadHandlerScript (Unity engine): what a UnityWebRequest
// does with the bytes it receives; the script handler's virtual methods are called as Unity calls them.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private bool _isDone;

        public bool isDone
        {
            get { return _isDone; }
        }

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get { return GetText(); }
        }

        protected virtual byte[] GetData()
        {
            return null;
        }

        protected virtual string GetText()
        {
            byte[] bytes = GetData();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            return true;
        }

        protected virtual void ReceiveContentLength(int contentLength)
        {
        }

        protected virtual void CompleteContent()
        {
        }

        // The whole body, handed over as Unity does: its length, then the data in pieces, then completion.
        internal virtual void Deliver(byte[] body, string url)
        {
            ReceiveContentLength(body.Length);
            const int piece = 65536;
            for (int offset = 0; offset < body.Length; offset += piece)
            {
                int length = Math.Min(piece, body.Length - offset);
                byte[] chunk = new byte[length];
                Buffer.BlockCopy(body, offset, chunk, 0, length);
                if (!ReceiveData(chunk, length))
                {
                    break;
                }
            }
            _isDone = true;
            CompleteContent();
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private byte[] _data;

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

    public abstract class DownloadHandlerScript : DownloadHandler
    {
        protected DownloadHandlerScript()
        {
        }

        /// <summary>
        /// The preallocated buffer is ignored here, and each piece arrives in a new array sized to
        /// it. Unity instead reuses the given buffer for every ReceiveData call, with dataLength
        /// marking how many bytes were filled.
        /// </summary>
        protected DownloadHandlerScript(byte[] preallocatedBuffer)
        {
        }
    }
}
