/*
 * Copies every member of a JSON object into a string-to-string Assets map, taking each value
 * through StringValue.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class LobbyComponents : ILobbyComponents, IJSonReadable
    {
        public IDictionary<string, string> Assets { get; private set; }

        public void Read(IJSonObject input)
        {
            // A new dictionary is created on each Read, so keys from an earlier read do not carry
            // over.
            Assets = new Dictionary<string, string>();
            foreach (KeyValuePair<string, IJSonObject> pair in input.ObjectItems)
            {
                Assets[pair.Key] = pair.Value.StringValue;
            }
        }
    }
}
