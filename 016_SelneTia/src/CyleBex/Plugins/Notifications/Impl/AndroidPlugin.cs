/*
 * Provides Android-side helpers. NativeHashMapHelper copies a string dictionary into a new
 * java.util.HashMap through JNI. It creates a Java String for each key and value, calls put
 * through a raw method ID, and returns the map to the caller. NativeDictionaryWrapper's insert
 * reports whether a key and value pair is acceptable: a non-null key with a string or numeric
 * value. Its Dispose only sets a flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Plugins.Notifications;
using UnityEngine;

namespace SelneTia.CyleBex.Plugins.Notifications.Impl
{
    public class NativeDictionaryWrapper : IDisposable
    {
        private bool disposed;

        public NativeDictionaryWrapper()
        {
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        ~NativeDictionaryWrapper()
        {
            Dispose();
        }

        /// <summary>
        /// Returns false for a null key or value, true for a string or any numeric primitive or
        /// decimal, and false for any other type, such as bool or char.
        /// </summary>
        public bool insert(string key, object value)
		{
		    if (key == null || value == null)
		    {
		        return false;
		    }

		    if ((value is string)
		        || (value is sbyte)
		        || (value is byte)
		        || (value is short)
		        || (value is int)
		        || (value is long)
		        || (value is long)
		        || (value is ushort)
		        || (value is uint)
		        || (value is ulong)
		        || (value is float)
		        || (value is float)
		        || (value is double)
		        || (value is decimal))
		    {
		        return true;
		    }

		    return false;
		}

    }

    internal static class NativeHashMapHelper
    {
        internal static AndroidJavaObject ConvertDictionaryToPlatformNative(IDictionary<string, string> dictionary)
        {
            // The map is created before the null check, so a null dictionary yields an empty
            // HashMap rather than null.
            var hashMap = new AndroidJavaObject("java.util.HashMap");
            if (dictionary == null)
            {
                return hashMap;
            }
            
            // One argument array is reused for every pair, and both slots are overwritten before
            // each put.
            var args = new object[2];

            foreach (KeyValuePair<string, string> kvp in dictionary)
            {
                // The using blocks release the C# wrappers after put. The HashMap holds its own
                // references on the Java side, so its entries stay valid.
                using (var key = new AndroidJavaObject("java.lang.String", kvp.Key))
                    using (var value = new AndroidJavaObject("java.lang.String", kvp.Value))
                    {
                        args[0] = key;
                        args[1] = value;
                        PutArgsIntoHashMap(hashMap, args);
                    }
            }
            return hashMap;
        }

        private static void PutArgsIntoHashMap(AndroidJavaObject hashMap, object[] args)
        {
            if (hashMap != null && args != null)
            {
                // put is looked up by its erased signature, (Object, Object) returning Object,
                // which is how the Java method is declared regardless of the map's element types.
                var pointer = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
                AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), pointer, AndroidJNIHelper.CreateJNIArgArray(args));
            } 
        }
    }
}
