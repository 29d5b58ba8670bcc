/*
 * Keeps one object per type in a dictionary on a hidden, scene-persistent component, so plain
 * objects and MonoBehaviours can be shared app-wide without scene setup. Each public accessor
 * first calls RuntimeCheck, which reuses a holder component already in the scene or creates the
 * "CoreTechInternal" GameObject on demand. Lookups then go through the shared type-keyed
 * dictionary. GetOrAddSingletonObject and GetMonoBehaviourSingletonObject share that dictionary,
 * so a type registered by one is returned by the other.
 */
namespace SelneTia.CyleBex.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// CoreTechSingleton class that holds CoreTech internal singletons structures
    /// </summary>
    internal static class CoreTechSingleton
    {
        /// <summary>
        /// Cached holder object and component. Unity's null check treats a destroyed one as null,
        /// which makes RuntimeCheck rebuild both.
        /// </summary>
        private static GameObject _gameObject;
        private static InternalCoreTechSingleton _instance;

        public static GameObject SingletonGameObject
        {
            get
            {
                if (!RuntimeCheck())
                {
                    return null;
                }
                return _gameObject;
            }
        }
        [Obsolete(
            "Please change to GetOrAddSingletonObject as it give more flexible way of managing singletons")]
        public static TType GetSingletonObject<TType>() where TType : class, new()
        {
            // Same as GetOrAddSingletonObject, with a factory that calls the parameterless
            // constructor.
            return GetOrAddSingletonObject(() => new TType());
        }

        public static TType GetOrAddSingletonObject<TType>(Func<TType> func)
            where TType : class
        {
            if (!RuntimeCheck())
            {
                return null;
            }

            object obj;
            if (!_instance.SingletonsDictionary.TryGetValue(typeof (TType), out obj))
            {
                // Without a factory the call is only a lookup and stores nothing. A factory that
                // returns null has that null stored, so later calls return null without calling
                // any factory.
                if (func == null)
                {
                    return null;
                }

                obj = func();
                _instance.SingletonsDictionary.Add(typeof (TType), obj);
            }
            return obj as TType;
        }

        public static TType GetMonoBehaviourSingletonObject<TType>(bool ownGameObject = false)
            where TType: MonoBehaviour
        {
            if (!RuntimeCheck())
            {
                return null;
            }

            object obj;
            if (!_instance.SingletonsDictionary.TryGetValue(typeof (TType), out obj))
            {
                if (ownGameObject)
                {
                    // The component gets its own persistent GameObject named after the type
                    // instead of sitting on the shared holder.
                    var newGameObject = new GameObject(typeof(TType).Name);
                    GameObject.DontDestroyOnLoad(newGameObject);
                    obj = newGameObject.AddComponent<TType>();
                }
                else
                {
                    obj = _gameObject.AddComponent<TType>();
                }
                
                _instance.SingletonsDictionary.Add(typeof (TType), obj);
            }
            return obj as TType;
        }

        private static bool RuntimeCheck()
        {
            // A destroyed or never-set holder is first searched for in the scene, and a new
            // persistent one is made only if none exists. A replacement comes with its own
            // dictionary, so earlier registrations are not carried over.
            if (_instance == null || _gameObject == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<InternalCoreTechSingleton>();
                if (_instance != null)
                {
                    _gameObject = _instance.gameObject;
                }
                else
                {
                    _gameObject = new GameObject("CoreTechInternal");
                    _instance = _gameObject.AddComponent<InternalCoreTechSingleton>();
                    UnityEngine.Object.DontDestroyOnLoad(_gameObject);
                }
            }
            return (_instance != null) && (_gameObject != null);
        }

        private class InternalCoreTechSingleton : MonoBehaviour
        {
            public readonly Dictionary<Type, object> SingletonsDictionary = new Dictionary<Type, object>();
        }
    }
}
