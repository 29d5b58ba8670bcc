// Part of the UnityEngine stand-in (Unity engine): calls a script's messages (Awake, Update, Invoke targets...) by name, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Core
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // The most derived method of that name taking that many arguments, private ones of base
        // classes included.
        internal static MethodInfo Find(Type type, string name, int argumentCount)
        {
            string key = name + "/" + argumentCount;
            lock (_cache)
            {
                Dictionary<string, MethodInfo> methods;
                if (!_cache.TryGetValue(type, out methods))
                {
                    methods = new Dictionary<string, MethodInfo>();
                    _cache[type] = methods;
                }
                MethodInfo found;
                if (!methods.TryGetValue(key, out found))
                {
                    for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                    {
                        foreach (MethodInfo method in t.GetMethods(Flags))
                        {
                            if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == argumentCount)
                            {
                                found = method;
                                break;
                            }
                        }
                    }
                    methods[key] = found;
                }
                return found;
            }
        }

        // Calls the message if the object has it; an exception is logged, as Unity does, and the caller goes on.
        internal static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
                return null;
            }
        }
    }
}
