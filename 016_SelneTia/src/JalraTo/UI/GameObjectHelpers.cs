/*
 * Describes a request to load a prefab by path into a container GameObject, with an optional
 * callback that receives the loaded object. The callback types are concrete, non-generic
 * UnityEvent subclasses, a form Unity can serialize.
 */
using System;
using SelneTia.JalraTo.Core.Util;
using UnityEngine;
using UnityEngine.Events;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class GameObjectLoadRequest
    {
        [PrefabPath("Prefab Path")]
        public string PrefabPath;

        public GameObject Container;

        public LoadedCallback LoadedCallback;

        public GameObjectLoadRequest(string prefabPath, GameObject container)
        {
            PrefabPath = prefabPath;
            Container = container;
        }


        public GameObjectLoadRequest(string prefabPath, GameObject container, LoadedCallback loadedCallback) : this(prefabPath, container)
        {
            LoadedCallback = loadedCallback;
        }

        /// <summary>
        /// Wraps a plain action in a LoadedCallback so all requests carry the same event type.
        /// </summary>
        public GameObjectLoadRequest(string prefabPath, GameObject container, UnityAction<GameObject> onGameObjectLoaded) : this(prefabPath, container)
        {
            // create empty callback if it's null
            if (LoadedCallback == null) LoadedCallback = new LoadedCallback();
            // add listener
            LoadedCallback.AddListener(onGameObjectLoaded);
        }
    }

    [Serializable]
    public class LoadedCallback : UnityEvent<GameObject>
    {
    }

    /// <summary>
    /// A parameterless event, unlike LoadedCallback, which passes the loaded object.
    /// </summary>
    [Serializable]
    public class QueueLoadedCallback : UnityEvent
    {
    }
}
