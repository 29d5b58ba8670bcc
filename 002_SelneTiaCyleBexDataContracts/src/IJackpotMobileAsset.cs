/*
 * A jackpot asset with its parsed and raw type, a URL and a signature string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotMobileAsset
    {
        JackpotMobileAssetType Type { get; }

        string RawType { get; }

        string Url { get; }

        string Signature { get; }
    }
}
