/*
 * Describes a pack file by its path, extension, size and CRC-32, and exposes the assets it lists
 * as a read-only sequence.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Assets
{
    public interface IAssetPackManifest
    {
        string Path { get; }
        string FileExtension { get; }
        long FileSize { get; }
        string Crc32 { get; }
        IEnumerable<IAsset> Assets { get; }
    }
}
