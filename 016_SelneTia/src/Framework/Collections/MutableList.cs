/*
 * Wraps a Collection so that each insert, set, remove and clear raises OnChange with the list
 * itself. BatchUpdate sets a flag that holds back those events while its action runs, then raises
 * one event after the flag is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelneTia.Framework.Collections
{
    /// <summary>
    /// A list that raises OnChange after every edit, or once after a batch of edits made in
    /// BatchUpdate.
    /// </summary>
    public class MutableList<T> : Collection<T>
    {
        private ImmutableList<T> _immutable;
        private bool _isBatchUpdating;

        public MutableList()
        {
        }

        /// <summary>
        /// Copies the given items into a new list, so later edits to value do not reach this one.
        /// </summary>
        public MutableList(IList<T> value) : base(new List<T>(value))
        {
        }

        public event Action<IList<T>> OnChange;

        /// <summary>
        /// A read-only view of this list; later edits show through it.
        /// </summary>
        public IList<T> Immutable
        {
            get { return _immutable ?? (_immutable = new ImmutableList<T>(this)); }
        }

        public void BatchUpdate(Action<MutableList<T>> update)
        {
            _isBatchUpdating = true;
            try
            {
                update(this);
            }
            finally
            {
                _isBatchUpdating = false;
            }
            // If update throws, the finally still clears the flag, but the exception skips this
            // call, so edits already made raise no event.
            SendOnChange();
        }

        /// <summary>
        /// Replaces every item with the given ones.
        /// </summary>
        public MutableList<T> SetItems(IEnumerable<T> items)
        {
            // Runs as one batch, so the Clear and every Add raise a single OnChange; empty items
            // just empty the list, with one event.
            BatchUpdate(list =>
            {
                list.Clear();
                foreach (var item in items)
                {
                    list.Add(item);
                }
            });
            return this;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            SendOnChange();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            SendOnChange();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            SendOnChange();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            SendOnChange();
        }

        private void SendOnChange()
        {
            // Handlers get this list itself, not a copy.
            if (!_isBatchUpdating && OnChange != null)
            {
                OnChange(this);
            }
        }
    }
}
