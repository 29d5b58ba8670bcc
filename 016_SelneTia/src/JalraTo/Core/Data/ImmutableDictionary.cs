using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Data
{
    /// <summary>
    /// Key and value pairs set in the inspector and only read at run time; the first pair with a
    /// key wins.
    /// </summary>
    [Serializable]
    public class ImmutableDictionary<TKey, TValue>
    {
        [Serializable]
        public class Entry
        {
            public TKey Key;
            public TValue Value;
        }

        [SerializeField]
        private List<Entry> _entries = new List<Entry>();

        public bool TryGetValue(TKey key, out TValue value)
        {
            foreach (var entry in _entries)
            {
                if (EqualityComparer<TKey>.Default.Equals(entry.Key, key))
                {
                    value = entry.Value;
                    return true;
                }
            }
            value = default(TValue);
            return false;
        }

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                if (!TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException(key.ToString());
                }
                return value;
            }
        }
    }
}
