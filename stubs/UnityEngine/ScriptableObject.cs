// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object outside scenes; CreateInstance wakes it (Awake, OnEnable) as Unity does.
using System;
using UnityEngine.Core;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            Wake(instance);
            return instance;
        }

        internal static void Wake(ScriptableObject instance)
        {
            Engine.Register(instance);
            Messages.Call(instance, "Awake");
            Messages.Call(instance, "OnEnable");
        }
    }
}
