/*
 * Gives indexed access to downloaded offer assets as typed streams or byte arrays, and releases
 * them when disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SelneTia.CyleBex.Domain.Crm
{
    public interface ICrmAssets : IDisposable
    {
        bool TryGetStream<T>(int index, out T stream) where T : Stream;
        bool TryGetBytes(int index, out byte[] bytes);
        
        [Obsolete("Use TryGetStream")]
        IEnumerable<Stream> Streams { get; }
    }
}
