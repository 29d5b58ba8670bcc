/*
 * Reads an asset description from a JSON object: an optional provider, plus a URL and a file
 * signature.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class CommonAsset : ICommonAsset, IJSonReadable
    {
        public string Provider { get; private set; }
        public string Url { get; private set; }
        public string FileSignature { get; private set; }
        public void Read(IJSonObject input)
        {
            if (input.Contains("provider"))
            {
                Provider = input["provider"].StringValue;
            }
            // url and file_signature are read without a Contains check, so each input is expected
            // to include them. Only provider may be left null.
            Url = input["url"].StringValue;
            FileSignature = input["file_signature"].StringValue;
        }
    }
}
