/*
 * Keeps a fixed set of priority values given at construction and reports whether a value is in it.
 * Duplicates collapse, and an empty list allows nothing.
 */
using System.Collections.Generic;

namespace SelneTia.JalraTo.Actions
{
    public class PriorityQueueFilter : IPriorityQueueFilter
    {
        private readonly HashSet<int> _allowedPriorities;

        public PriorityQueueFilter(params int[] allowedPriorities)
        {
            _allowedPriorities = new HashSet<int>(allowedPriorities);
        }

        public bool IsAllowed(int priority) { return _allowedPriorities.Contains(priority); }
    }
}
