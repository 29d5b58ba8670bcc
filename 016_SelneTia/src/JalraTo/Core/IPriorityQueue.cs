using System.Collections.Generic;

namespace SelneTia.JalraTo.Core
{
    /// <summary>
    /// Values keyed by a priority, enumerated in the order they come out.
    /// </summary>
    public interface IPriorityQueue<TPriority, TValue> : IEnumerable<KeyValuePair<TPriority, TValue>>
    {
        int Count { get; }
    }
}
