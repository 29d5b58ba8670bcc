/*
 * Reads a jackpot asset entry with its type, url and signature, mapping the type text to
 * JackpotMobileAssetType.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class JackpotMobileAsset : IJackpotMobileAsset
    {
        private const string TypeKey = "type";
        private const string UrlKey = "url";
        private const string SignatureKey = "signature";

        public JackpotMobileAssetType Type { get; private set; }
        public string RawType { get; private set; }
        public string Url { get; private set; }
        public string Signature { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(TypeKey))
            {
                // The raw text is kept beside the mapped enum so a type other than "sd" or "hd" is
                // still visible while Type reads Unknown; when the key is absent RawType stays
                // null and Type keeps its default.
                RawType = input[TypeKey].StringValue;
                Type = ToJackpotMobileAssetType(RawType);
            }

            if (input.Contains(UrlKey))
            {
                Url = input[UrlKey].StringValue;
            }

            // Signature stays null when absent.
            if (input.Contains(SignatureKey))
            {
                Signature = input[SignatureKey].StringValue;
            }
        }

        private JackpotMobileAssetType ToJackpotMobileAssetType(string type)
        {
            switch (type)
            {
                case "sd":
                    return JackpotMobileAssetType.Sd;
                case "hd":
                    return JackpotMobileAssetType.Hd;
                default:
                    return JackpotMobileAssetType.Unknown;
            }
        }
    }
}
