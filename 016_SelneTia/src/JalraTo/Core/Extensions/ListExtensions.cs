/*
 * Adds PopAt, which removes the item at an index from a list and returns it.
 */
using System.Collections.Generic;

namespace SelneTia.JalraTo.Core.Extensions
{
    public static class ListExtensions
    {
        public static T PopAt<T>(this List<T> list, int index)
        {
            var item = list[index];
            list.RemoveAt(index);
            return item;
        }
    }
}
