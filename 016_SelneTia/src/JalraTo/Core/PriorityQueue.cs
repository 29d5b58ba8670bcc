using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.JalraTo.Core
{
    /// <summary>
    /// Pairs kept in the order the comparer gives their priorities: a pair whose priority compares
    /// lower comes out first, and pairs of equal priority come out in the order they were added.
    /// </summary>
    public class PriorityQueue<TPriority, TValue> : IPriorityQueue<TPriority, TValue>
    {
        private readonly List<KeyValuePair<TPriority, TValue>> _items = new List<KeyValuePair<TPriority, TValue>>();
        private readonly IComparer<TPriority> _comparer;
        private readonly int _capacity;

        /// <summary>
        /// The queue holds at most capacity pairs; adding to a full queue throws.
        /// </summary>
        public PriorityQueue(int capacity, IComparer<TPriority> comparer)
        {
            _capacity = capacity;
            _comparer = comparer ?? Comparer<TPriority>.Default;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void Add(KeyValuePair<TPriority, TValue> item)
        {
            if (_items.Count >= _capacity)
            {
                throw new InvalidOperationException("The priority queue is full.");
            }

            // Goes after every pair that does not compare higher, so equal priorities keep their
            // arrival order.
            int index = _items.Count;
            while (index > 0 && _comparer.Compare(_items[index - 1].Key, item.Key) > 0)
            {
                index--;
            }
            _items.Insert(index, item);
        }

        public KeyValuePair<TPriority, TValue> Peek()
        {
            if (_items.Count == 0)
            {
                throw new InvalidOperationException("The priority queue is empty.");
            }
            return _items[0];
        }

        public TValue PeekValue()
        {
            return Peek().Value;
        }

        public KeyValuePair<TPriority, TValue> Dequeue()
        {
            var item = Peek();
            _items.RemoveAt(0);
            return item;
        }

        public TValue DequeueValue()
        {
            return Dequeue().Value;
        }

        /// <summary>
        /// Removes the first pair equal to the given one; false when there is none.
        /// </summary>
        public bool Remove(KeyValuePair<TPriority, TValue> item)
        {
            return _items.Remove(item);
        }

        /// <summary>
        /// Removes every pair that matches and returns how many went.
        /// </summary>
        public int FindAndRemove(Predicate<KeyValuePair<TPriority, TValue>> match)
        {
            return _items.RemoveAll(match);
        }

        public IEnumerator<KeyValuePair<TPriority, TValue>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return "[" + string.Join(", ", _items.Select(item => item.Key + ": " + item.Value).ToArray()) + "]";
        }
    }
}
