/*
 * A Collection<T> that wraps the given list and throws NotSupportedException from Add, Insert,
 * Remove, Clear and the indexer setter. Edits made directly to the wrapped list remain visible
 * through it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelneTia.Framework.Collections
{
    public class ImmutableList<T> : Collection<T>
    {
        bool _isReadOnly;

        public ImmutableList(IList<T> value) : base(value)
        {
            // This flag is set after base construction, so every later mutation attempt through
            // this wrapper throws.
            _isReadOnly = true;
        }

        protected override void ClearItems()
        {
            if (_isReadOnly)
                throw new System.NotSupportedException();
        }

        protected override void InsertItem(int index, T item)
        {
            if (_isReadOnly)
                throw new System.NotSupportedException();
        }

        protected override void RemoveItem(int index)
        {
            if (_isReadOnly)
                throw new System.NotSupportedException();
        }

        protected override void SetItem(int index, T item)
        {
            if (_isReadOnly)
                throw new System.NotSupportedException();
        }
    }
}
