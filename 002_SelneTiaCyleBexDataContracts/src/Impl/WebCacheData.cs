/*
 * Keeps a map of resource keys to string values and serialises it as one flat JSON object, with
 * each key as a member name.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    class WebCacheData : IWebCacheData
    {
        public WebCacheData()
        {
            ResourceMap = new Dictionary<string, string>();
        }

        #region IJSonSerializable
        public void Write(IJSonWriter output)
        {
            foreach (var pair in this.ResourceMap)
            {
                output.WriteMember(pair.Key, pair.Value);
            }
        }
        /// <summary>
        /// Adds to the existing map, so a key already present makes Dictionary.Add throw. Each
        /// member's value is read as a string.
        /// </summary>
        public void Read(IJSonObject input)
        {
            foreach (var pair in input.ObjectItems)
            {
                this.ResourceMap.Add(pair.Key, pair.Value.StringValue);
            }
        }
        #endregion

        public Dictionary<string, string> ResourceMap { get; private set; }
    }
}
