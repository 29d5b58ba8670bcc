/*
 * Describes a downloadable asset by its provider, its URL and a file signature string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICommonAsset
    {
        string Provider { get; }

        string Url { get; }

        string FileSignature { get; }
    }
}
