// Stand-in for UnityEngine.Resources (Unity engine): loads from the Resources folder set by the Player (UnityEngine.Core.Engine.ResourcesFolder):
// any file as a TextAsset, a ScriptableObject from its JSON file; objects the Player registered (Engine.AddResource) come first.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Core;

namespace UnityEngine
{
    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        internal static void Register(string path, Object asset)
        {
            _registered[Normalize(path)] = asset;
        }

        internal static void Reset()
        {
            _registered.Clear();
            _loaded.Clear();
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Loaded once: the same object answers each later Load, as in Unity.
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Object found;
            if (_registered.TryGetValue(path, out found) && systemTypeInstance.IsInstanceOfType(found) && Object.IsAlive(found))
            {
                return found;
            }
            string key = systemTypeInstance.FullName + ":" + path;
            if (_loaded.TryGetValue(key, out found) && Object.IsAlive(found))
            {
                return found;
            }
            found = LoadFile(path, systemTypeInstance);
            if (found != null)
            {
                _loaded[key] = found;
            }
            return found;
        }

        /// <summary>
        /// Only a ScriptableObject read from its JSON file or a TextAsset is made here, so any
        /// other type, such as a prefab or a texture, comes back null, where Unity loads any asset
        /// stored under Resources.
        /// </summary>
        private static Object LoadFile(string path, Type type)
        {
            string directory = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string name = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(directory, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != name || file.EndsWith(".meta", StringComparison.Ordinal))
                {
                    continue;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    // Its fields are in place before it wakes, as for a loaded asset.
                    ScriptableObject scriptable = (ScriptableObject)Activator.CreateInstance(type, true);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), scriptable);
                    scriptable.name = name;
                    ScriptableObject.Wake(scriptable);
                    return scriptable;
                }
                if (type.IsAssignableFrom(typeof(TextAsset)))
                {
                    TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = name;
                    return asset;
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = new ResourceRequest();
            request._asset = Load(path, typeof(T));
            // The request is already complete when it is returned, where Unity may finish it over
            // later frames.
            request.Complete();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the operation is done at once, unlike Unity, which frees the
            // assets nothing refers to any more.
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(_loaded))
            {
                if (pair.Value == (object)assetToUnload)
                {
                    _loaded.Remove(pair.Key);
                }
            }
        }
    }
}
