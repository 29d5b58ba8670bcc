/*
 * Looks up behaviours of type T under a root GameObject. All of them are collected on the first
 * Get, and the first instance matching each requested type is remembered.
 */
using SelneTia.JalraTo.Core.Extensions.Unity;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace SelneTia.JalraTo.Core
{
    public class BehaviourCache<T> where T : class
    {
        private List<T> _allInstances = new List<T>();
        private bool _instancesCached;

        private Dictionary<Type, T> _instancesCache = new Dictionary<Type, T>();
        private GameObject _behavioursRoot;

        public BehaviourCache(GameObject behavioursRoot)
        {
            _behavioursRoot = behavioursRoot;
        }

        /// <summary>
        /// The root is scanned only once, so behaviours added later are missed. The cache is keyed
        /// by the requested type, and the first assignable instance wins; for example,
        /// Get&lt;Base&gt; and Get&lt;Derived&gt; are cached separately. If nothing matches, a
        /// KeyNotFoundException names the root.
        /// </summary>
        public TType Get<TType>() where TType : T
        {
            if (!_instancesCached)
            {
                // The flag is set before scanning, so the scan is never repeated, even when it
                // finds nothing.
                _instancesCached = true;
                CacheBehaviours();
            }

            Type type = typeof(TType);

            if (_instancesCache.ContainsKey(type))
                return (TType)_instancesCache[type];

            foreach (T behaviour in _allInstances)
            {
                if (behaviour is TType)
                {
                    _instancesCache[type] = behaviour;
                    return (TType)behaviour;
                }
            }

            throw new System.Collections.Generic.KeyNotFoundException(type.Name + " not found. Was it added to the \"" + _behavioursRoot.name + "\" object?");
        }

        protected void CacheBehaviours()
        {
            // GetComponentsInChildren with no arguments includes the root itself but skips
            // inactive objects.
            T[] behaviours = _behavioursRoot.GetComponentsInChildren<T>();
            foreach (var behaviour in behaviours)
            {
                _allInstances.Add(behaviour);
            }
        }

    }
}
