/*
 * Holds the cache as a string-keyed dictionary of cache entries; the property is get-only, but the
 * dictionary's contents can still change.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICacheEntryData
    {
        Dictionary<string, ICacheEntry> ResourceMap { get; }
    }
}
