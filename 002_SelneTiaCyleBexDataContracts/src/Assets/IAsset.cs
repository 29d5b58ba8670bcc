/*
 * Exposes the read-only name, extension, size and CRC-32 string of one asset.
 */
namespace SelneTia.CyleBex.DataContracts.Assets
{
    public interface IAsset
    {
        string Name { get; }
        string FileExtension { get; }
        long FileSize { get; }
        string Crc32 { get; }
    }
}
