/*
 * Describes a downloadable game or provider zip by name, signature, id and download URL. It also
 * gives local paths for the zip, its raw contents, their directory and a validator.
 */
namespace SelneTia.Framework.Mvp.Models.Gdk
{
    public enum GdkAssetType
    {
        Game,
        Provider
    }

    public interface IGameZipAsset
    {
        string Name { get; }
        string Signature { get; }
        string DownloadUrl { get; }
        string LocalZipUrl { get; }
        string LocalRawUrl { get; }
        string LocalRawDirectoryUrl { get; }
        string LocalRawValidatorUrl { get; }
        GdkAssetType Type { get; }
        int ID { get; }
    }
}
