using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Cache of resource checksums, serialized through CodeTitans.JSon.
    /// </summary>
    public interface IWebCacheData : IJSonSerializable
    {
        /// <summary>
        /// Gets the lobby component names map to the checksums of their file contents.
        /// </summary>
        Dictionary<string, string> ResourceMap { get; }
    }
}
