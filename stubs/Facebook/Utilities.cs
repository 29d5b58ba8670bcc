// Stands in for the Facebook Unity SDK (Facebook.Unity): reading typed values out of a result dictionary.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class Utilities
    {
        /// <summary>
        /// True when the key is there and its value is a T; otherwise value is default(T).
        /// </summary>
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            object found;
            if (dictionary != null && dictionary.TryGetValue(key, out found) && found is T)
            {
                value = (T) found;
                return true;
            }

            value = default(T);
            return false;
        }
    }
}
