/*
 * A set of items keyed by an integer id from a caller-supplied function: items with equal ids
 * count as one entry, so adding a second one is rejected and consuming either removes the stored
 * one. ConsumablesAdded reports only items that were actually new, once per TryAdd or AddAll call.
 * Removal raises no event.
 */
namespace SelneTia.CyleBex.Core.Types
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public interface IConsumableCollection<T> : IEnumerable<T>
    {
        bool TryAdd(T consumable);
        void AddAll(IEnumerable<T> consumable);
        bool TryConsume(T consumable);
        void ConsumeAll(IEnumerable<T> consumables);

        event Action<IEnumerable<T>> ConsumablesAdded;
    }

    public class ConsumableCollection<T> : IConsumableCollection<T>
    {
        private readonly ICollection<T> _consumables;

        /// <summary>
        /// With id 3 for both A and B, TryAdd(A) returns true, TryAdd(B) returns false, and
        /// TryConsume(B) removes A.
        /// </summary>
        public ConsumableCollection(Func<T, int> getComsumableId)
        {
            _consumables = new HashSet<T>(new ConsumableComparer(getComsumableId));
        }

        #region IConsumableCollection<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return _consumables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event Action<IEnumerable<T>> ConsumablesAdded;

        #endregion

        private bool Add(T consumable)
        {
            // Null is never stored; for a value-type T this check is always false.
            if (consumable == null)
                return false;

            bool added = !_consumables.Contains(consumable);

            if (added)
            {
                _consumables.Add(consumable);
            }

            return added;
        }

        public bool TryAdd(T consumable)
        {
            bool added = Add(consumable);

            if (added && ConsumablesAdded != null)
                ConsumablesAdded(new T[] { consumable });

            return added;
        }

        public void AddAll(IEnumerable<T> consumables)
        {
            // ToList forces the lazy Where so every element is tried exactly once; the list holds
            // only those added, and a repeated id within the input is rejected after its first
            // copy.
            var added = consumables.Where(Add).ToList();

            if (added.Any() && ConsumablesAdded != null)
                ConsumablesAdded(added);
        }

        public bool TryConsume(T consumable)
        {
            return _consumables.Remove(consumable);
        }

        public void ConsumeAll(IEnumerable<T> consumables)
        {
            foreach (var consumable in consumables)
            {
                TryConsume(consumable);
            }
        }

        private class ConsumableComparer : EqualityComparer<T>
        {
            private readonly Func<T, int> _getId;

            public ConsumableComparer(Func<T, int> getId)
            {
                _getId = getId;
            }

            /// <summary>
            /// Null never equals anything, not even null; identical references match without
            /// calling the id function.
            /// </summary>
            public override bool Equals(T x, T y)
            {
                if (x == null)
                    return false;
                if (y == null)
                    return false;
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                return _getId(x).Equals(_getId(y));
            }

            public override int GetHashCode(T obj)
            {
                if (obj == null)
                    return 0;
                return _getId(obj).GetHashCode();
            }
        }
    }
}
