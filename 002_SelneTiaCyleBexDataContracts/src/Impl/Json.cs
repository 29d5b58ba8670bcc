/*
 * Shared helpers that build IJSonReadable objects by creating them with new and calling Read, that
 * turn JSON arrays into lists of objects or primitives, and that convert JSON values to UTC
 * DateTime.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal static class Json
    {
        public static T ToObject<T>(IJSonObject input) where T : class, IJSonReadable, new()
        {
            var obj = new T();
            obj.Read(input);
            return obj;
        }

        /// <summary>
        /// Convenience form that asks for a plain IEnumerable&lt;TAbstract&gt;, which the List
        /// built below always satisfies.
        /// </summary>
        public static IEnumerable<TAbstract> ToArray<TAbstract, TConcrete>(string key, IJSonObject input) 
            where TConcrete : class, TAbstract, IJSonReadable, new()
        {
            return ToArray<IEnumerable<TAbstract>, TAbstract, TConcrete>(key, input);
        }

        public static T ToArray<T, TAbstract, TConcrete>(string key, IJSonObject input) 
            where T : class, IEnumerable<TAbstract> 
            where TConcrete : class, TAbstract, IJSonReadable, new()
        {
            // Returns null, not an empty list, when the key is absent or not an array; null
            // elements inside the array are skipped, so [a, null, b] gives two objects.
            if (input.Contains(key) && input[key].IsArray)
            {
                var list = new List<TAbstract>();
                foreach (var item in input[key].ArrayItems)
                {
                    if (!item.IsNull)
                    {
                        list.Add(ToObject<TConcrete>(item));
                    }
                }
                // The cast uses as, so a T that List<TAbstract> does not implement yields null
                // instead of throwing.
                return list as T;
            }
            return null;
        }

        public static IEnumerable<T> ToArrayPrimitive<T>(string key, IJSonObject input) 
        {
            return ToArrayPrimitive<IEnumerable<T>, T>(key, input);
        }

        public static T ToArrayPrimitive<T, TPrimitive>(string key, IJSonObject input)  where T : class, IEnumerable<TPrimitive> 
        {
            if (input.Contains(key) && input[key].IsArray)
            {
                var list = new List<TPrimitive>();
                foreach (var item in input[key].ArrayItems)
                {
                    if (!item.IsNull)
                    {
                        list.Add(item.ToObjectValue<TPrimitive>());
                    }
                }
                return list as T;
            }
            return null;
        }

        public static DateTime ToDateTime(this IJSonObject obj)
        {
            DateTime value;

            // On a parse failure the warning is logged and value holds default(DateTime) from
            // TryParse; on success local or unspecified times are converted to UTC.
            if (!DateTime.TryParse(obj.StringValue, out value))
            {
                Logger.Warn?.Invoke(obj, string.Format("Failed to parse: {0}", obj));
            }
            else
            {
                value = value.ToUniversalTime();
            }

            return value;
        }

        public static DateTime ToDateTimeFromEpoch(this IJSonObject obj)
        {
            return obj.ToDateTimeValue(JSonDateTimeKind.UnixEpochSeconds).ToUniversalTime();
        }
    }
}
