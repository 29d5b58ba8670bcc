/*
 * A priority queue over a SortedDictionary whose long key packs the priority into the high 32 bits
 * and an insertion counter into the low 32. The lowest priority value comes out first, and equal
 * priorities leave in insertion order. Dequeue and Peek return default(TType) when empty, which
 * also resets the counter.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace SelneTia.CyleBex.Core.Types
{
    //
    // Summary:
    //     Represents a collection of objects processed in priority order,
    //     first in-first out among items of equal priority.
    [DebuggerDisplay("Count = {Count}")]
    public class PriorityQueue<TType>
    {
        private readonly SortedDictionary<long, TType> _sortedDictionary = new SortedDictionary<long, TType>();

        private long _padding = 0;

        public int Count => _sortedDictionary.Count;

        public void Clear()
        {
            _sortedDictionary.Clear(); 
        }

        public bool Contains(TType item)
        {
            foreach (TType value in _sortedDictionary.Values)
            {
                if (value.Equals(item))
                {
                    return true;
                }
            }

            return false;
        }

        public TType Dequeue()
        {
            // Returns from inside the loop right after Remove, so the enumerator is never advanced
            // over the changed dictionary.
            foreach (KeyValuePair<long,TType> kvp in _sortedDictionary)
            {
                var returnValue = kvp.Value;
                _sortedDictionary.Remove(kvp.Key);
                return returnValue;
            }

            _padding = 0;
            return default(TType);
        }

        public TType Dequeue(ref int priority)
        {
            foreach (KeyValuePair<long, TType> kvp in _sortedDictionary)
            {
                var returnValue = kvp.Value;
                // An arithmetic shift recovers the priority, negative ones included.
                priority = (int)(kvp.Key >> 32);
                _sortedDictionary.Remove(kvp.Key);
                return returnValue;
            }

            _padding = 0;
            return default(TType);
        }

        public TType Peek()
        {
            foreach (KeyValuePair<long, TType> kvp in _sortedDictionary)
            {
                return kvp.Value;
            }

            _padding = 0;
            return default(TType);
        }

        public TType Peek(ref int priority)
        {
            foreach (KeyValuePair<long, TType> kvp in _sortedDictionary)
            {
                priority = (int)(kvp.Key >> 32);
                return kvp.Value;
            }

            _padding = 0;
            return default(TType);
        }

        public void Enqueue(int priority, TType item)
        {          
            // Enqueue(2, "a") with counter 0 gives key 8589934592 and Enqueue(1, "b") with counter
            // 1 gives 4294967297, so "b" dequeues first; the mask keeps the counter out of the
            // priority bits.
            var key = ((long)priority << 32) | ((_padding++) & 0xFFFFFFFF);
            _sortedDictionary.Add(key, item);
        }
    }
}
