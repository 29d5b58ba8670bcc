/*
 * Wraps a fixed list of downloaded asset streams, copied from the sequence given at construction,
 * and disposes all of them with the object. Lookups are by position: TryGetStream also checks the
 * stream's runtime type, and TryGetBytes works only for a MemoryStream.
 */
using System.Collections.Generic;
using System.IO;

namespace SelneTia.CyleBex.Domain.Crm.Impl
{
    internal class CrmAssets : ICrmAssets
    {
        private readonly IList<Stream> _streams;

        public CrmAssets(IEnumerable<Stream> streams)
        {
            _streams = new List<Stream>(streams);
        }

        public IEnumerable<Stream> Streams
        {
            get { return _streams; }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || Streams == null)
            {
                return;
            }

            foreach (var stream in Streams)
            {
                stream.Dispose();
            }
        }

        public bool TryGetStream<T>(int index, out T stream) where T : Stream
        {
            if (index < _streams.Count)
            {
                // The as cast yields null for a stream of another type, so a FileStream at index 0
                // requested as a MemoryStream returns false.
                stream = _streams[index] as T;
                return stream != null;
            }

            stream = null;
            return false;
        }

        public bool TryGetBytes(int index, out byte[] bytes)
        {
            MemoryStream stream;

            if (TryGetStream(index, out stream))
            {
                // ToArray copies the whole buffer, regardless of the stream's current position.
                bytes = stream.ToArray();
                return true;
            }

            bytes = null;
            return false;
        }
    }
}
