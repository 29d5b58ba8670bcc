namespace SelneTia.CyleBex.Core.Utils
{
    using System.Collections.Generic;

    public static class CollectionUtils
    {
        /// <summary>
        /// A new list holding count default values, so its slots can be set by index in any order.
        /// </summary>
        public static TList DefaultList<TList, T>(int count) where TList : IList<T>, new()
        {
            var list = new TList();
            for (var i = 0; i < count; i++)
            {
                list.Add(default(T));
            }

            return list;
        }
    }
}
