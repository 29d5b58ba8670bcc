/*
 * Holds a list of asset streams copied from the given sequence and lets callers fetch one by
 * index, either as a specific stream type or as a byte array. Disposing it disposes every held
 * stream. TryGetBytes builds on TryGetStream, so it succeeds only for streams that are
 * MemoryStreams.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SelneTia.CyleBex.Domains.Crm.Impl
{
    internal class CrmAssets : ICrmAssets, IDisposable
    {
        private readonly IList<Stream> _streams;

        public IEnumerable<Stream> Streams
        {
            get { return _streams; }
        }

        public CrmAssets(IEnumerable<Stream> streams)
        {
            // The sequence is copied into a new list, so later changes to the caller's sequence
            // don't shift the indices used by the Try methods.
            _streams = new List<Stream>(streams);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || (Streams == null))
            {
                return;
            }

            foreach (Stream stream in Streams)
            {
                stream.Dispose();
            }
        }

        public bool TryGetStream<T>(int index, out T stream) where T:Stream
        {
            // An index past the end gives false with a null stream. A stream of another type also
            // gives false, through the failed as-cast.
            if (index < _streams.Count)
            {
                stream = _streams[index] as T;
                return stream != null;
            }

            stream = null;
            return false;
        }

        public bool TryGetBytes(int index, out byte[] bytes)
        {
            MemoryStream stream;
            if (TryGetStream<MemoryStream>(index, out stream))
            {
                // ToArray copies the whole buffer whatever the stream's current position is.
                bytes = stream.ToArray();
                return true;
            }

            bytes = null;
            return false;
        }
    }
}
