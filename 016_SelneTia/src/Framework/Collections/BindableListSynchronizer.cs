/*
 * Keeps a target list mirroring a BindableList. On each source change, every source item is paired
 * with an unused target item through the matcher, or else created by the mapper, which gives a
 * target list in source order. Target items that were not reused go to the optional delete
 * handler. The index-change handler fires for items whose position differs from their old one. The
 * target's contents are then replaced with the new list.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace SelneTia.Framework.Collections
{
    public class BindableListSynchronizer<TSource, TTarget>
        where TSource : class
        where TTarget : class
    {
        private BindableList<TSource> _source;
        private IList<TTarget> _target;

        private Func<TTarget, TSource, bool> _targetToSourceMatcher;
        private Func<TSource, TTarget> _sourceToTargetMapper;

        private Action<TTarget> _deleteHandler;
        private Action<int, TTarget> _indexChangeHandler;

        public BindableListSynchronizer(BindableList<TSource> source, IList<TTarget> target,
            Func<TSource, TTarget> sourceToTargetMapper, Func<TTarget, TSource, bool> targetToSourceMatcher,
            Action<TTarget> deleteHandler = null, Action<int, TTarget> indexChangeHandler = null)
        {
            _source = source;
            _target = target;

            _targetToSourceMatcher = targetToSourceMatcher;
            _sourceToTargetMapper = sourceToTargetMapper;

            _deleteHandler = deleteHandler;
            _indexChangeHandler = indexChangeHandler;

            // OnSourceChange receives the source contents and rebuilds the whole target from them
            // each time.
            _source.AddListenerAndCallIt(OnSourceChange);
        }

        private void OnSourceChange(IList<TSource> source)
        {
            List<TTarget> itemsToKeep = new List<TTarget>(source.Count);
            // Matched items are removed from this copy, so each existing target item is reused by
            // at most one source item; a duplicate source item gets a newly mapped target.
            List<TTarget> availableItems = new List<TTarget>(_target);

            foreach (var item in source)
            {
                TTarget targetItem = availableItems.FirstOrDefault((TTarget element) => _targetToSourceMatcher(element, item));

                // Unmatched items look up null, which normally gives -1, so the handler also fires
                // for every newly created item. For example, with target [A,B] and source
                // reordered to match [B,A], the calls are (0,B) and then (1,A).
                int oldIndex = _target.IndexOf(targetItem);

                if (targetItem != null)
                {
                    itemsToKeep.Add(targetItem);
                    availableItems.Remove(targetItem);
                }
                else
                {
                    targetItem = _sourceToTargetMapper(item);
                    itemsToKeep.Add(targetItem);
                }

                var newIndex = itemsToKeep.Count - 1;

                if (oldIndex != newIndex && _indexChangeHandler != null)
                {
                    _indexChangeHandler(newIndex, targetItem);
                }
            }

            // Deletions are reported before the target is rewritten, so deleted items are still in
            // the target when the handler runs.
            if (_deleteHandler != null)
            {
                foreach (var item in availableItems)
                {
                    _deleteHandler(item);
                }
            }

            if (_target is MutableList<TTarget>)
            {
                (_target as MutableList<TTarget>).BatchUpdate((MutableList<TTarget> list) =>
                {
                    (list)
                        .SetItems(itemsToKeep);
                });
            }
            else
            {
                // Other lists are cleared and refilled item by item.
                _target.Clear();
                itemsToKeep.ForEach(_target.Add);
            }
        }
    }
}
