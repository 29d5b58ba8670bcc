/*
 * Maps resource keys to CacheEntry records. The whole map is serialised as one JSON object whose
 * member names are the keys and whose values are the entries' own JSON.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    #region Using Directives

    using System.Collections.Generic;

    #endregion

    internal class CacheEntryData : ICacheEntryData, IJSonSerializable
    {
        public CacheEntryData()
        {
            this.ResourceMap = new Dictionary<string, ICacheEntry>();
        }

        public Dictionary<string, ICacheEntry> ResourceMap { get; private set; }

        #region Implemented Interfaces

        #region IJSonSerializable

        public void Write(IJSonWriter output)
        {
            foreach (var pair in this.ResourceMap)
            {
                using (var objWriter = output.WriteObject(pair.Key))
                {
                    objWriter.Write(pair.Value);
                }
            }
        }
        /// <summary>
        /// Adds to the existing map instead of replacing it. Dictionary.Add throws if a key is
        /// already present, so reading into a map that already holds any of the input's keys fails
        /// at the first such key.
        /// </summary>
        public void Read(IJSonObject input)
        {
            foreach(var key in input.Names)
            {
                var newEntry = new CacheEntry();
                newEntry.Read(input[key]);
                this.ResourceMap.Add(key, newEntry);
            }
        }

        #endregion

        #endregion
    }
}
