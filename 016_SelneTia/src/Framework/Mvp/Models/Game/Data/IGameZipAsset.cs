/*
 * Describes one downloadable zip asset: its signature, remote URL, local zip and unpacked paths,
 * validator path, asset type and numeric id.
 */
namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    public interface IGameZipAsset
    {
        string Name { get; }
        string Signature { get; }
        string DownloadUrl { get; }
        string LocalZipUrl { get; }
        string LocalRawUrl { get; }
        string LocalRawDirectoryUrl { get; }
        string LocalRawValidatorUrl { get; }
        GameAssetType Type { get; }
        int ID { get; }
    }
}
