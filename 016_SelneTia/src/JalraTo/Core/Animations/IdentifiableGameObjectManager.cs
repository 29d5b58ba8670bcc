/*
 * Keeps a static registry from string ids to GameObjects, shared by all callers, together with
 * promises for ids that were requested before their object registered. RegisterGameObject adds an
 * entry and then resolves any promise waiting on that id. GetOrWaitForGameObject either resolves
 * at once or queues the request. If an id is registered twice, the error is logged and the first
 * object stays.
 */
using System.Collections.Generic;
using UnityEngine;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Core.Animations
{
    using Debug = UnityEngine.Debug;
    public static class IdentifiableGameObjectManager
    {
        /// <summary>
        /// Holds one GameObject per id.
        /// </summary>
        private static Dictionary<string, GameObject> gameObjectsById = new Dictionary<string, GameObject>();

        /// <summary>
        /// Holds at most one pending promise per id; every waiter for that id is chained onto it.
        /// </summary>
        private static IDictionary<string, IPromise<GameObject>> _pendingObjectRequests = new Dictionary<string, IPromise<GameObject>>();

        /// <summary>
        /// A duplicate id is logged and ignored; pending requests are dispatched only when an
        /// object is actually added.
        /// </summary>
        public static void RegisterGameObject(GameObject gameObject, string gameObjectId)
        {
            if (gameObjectsById.ContainsKey(gameObjectId))
            {
                Debug.LogErrorFormat("IdentifiableGameObjectManager Error: Game Object of id {0} is already registered", gameObjectId);
            }
            else
            {
                gameObjectsById.Add(gameObjectId, gameObject);
                DispatchPendingRequests(gameObject, gameObjectId);
            }
        }

        /// <summary>
        /// The promise is removed after dispatching, so a later registration of the same id does
        /// not dispatch it again.
        /// </summary>
        private static void DispatchPendingRequests(GameObject gameObject, string gameObjectId)
        {
            IPromise<GameObject> promise;
            if(_pendingObjectRequests.TryGetValue(gameObjectId, out promise))
            {
                promise.Dispatch(gameObject);
                _pendingObjectRequests.Remove(gameObjectId);
            }
        }

        /// <summary>
        /// Removal goes by id alone, so whichever object holds that id is removed.
        /// </summary>
        public static void UnregisterGameObject(GameObject gameObject, string gameObjectId)
        {
            if (gameObjectsById.ContainsKey(gameObjectId))
            {
                gameObjectsById.Remove(gameObjectId);
            }
            else
            {
                Debug.LogErrorFormat("IdentifiableGameObjectManager Error: Game Object of id {0} is not registered", gameObjectId);
            }
        }

        /// <summary>
        /// Logs an error and returns null for an unknown id; TryGetGameObject is the silent
        /// alternative.
        /// </summary>
        public static GameObject GetGameObject(string gameObjectId)
        {
            if (gameObjectsById.ContainsKey(gameObjectId))
            {
                return gameObjectsById[gameObjectId];
            }
            else
            {
                Debug.LogErrorFormat("IdentifiableGameObjectManager Error: Game Object of id {0} is not registered", gameObjectId);
                return null;
            }
        }

        public static bool TryGetGameObject(string gameObjectId, out GameObject gameObject)
        {
            return gameObjectsById.TryGetValue(gameObjectId, out gameObject);
        }

        /// <summary>
        /// Every call returns a new promise. It is dispatched immediately when the id is
        /// registered; otherwise it waits until RegisterGameObject adds that id.
        /// </summary>
        public static IPromise<GameObject> GetOrWaitForGameObject(string gameObjectIdentifier)
        {
            Promise<GameObject> outcome = new Promise<GameObject>();
            GameObject gameObject = null;
            if (TryGetGameObject(gameObjectIdentifier, out gameObject))
            {
                outcome.Dispatch(gameObject);
            }
            else
            {
                AddPendingRequest(gameObjectIdentifier, outcome);
            }
            return outcome;
        }

        /// <summary>
        /// Each caller's promise hangs off the shared pending promise through Then, so one dispatch
        /// resolves them all. Example: two requests for the same unregistered id create one pending
        /// promise with two handlers.
        /// </summary>
        private static void AddPendingRequest(string gameObjectIdentifier, Promise<GameObject> outcome)
        {
            IPromise<GameObject> promise;
            if(_pendingObjectRequests.TryGetValue(gameObjectIdentifier, out promise) == false)
            {
                promise = new Promise<GameObject>();
                _pendingObjectRequests.Add(gameObjectIdentifier, promise);
            }
            promise.Then(outcome.Dispatch);
        }

        /// <summary>
        /// Logs an error and returns null when the id is unknown.
        /// </summary>
        public static T GetComponent<T>(string gameObjectId) where T : Component
        {
            if (gameObjectsById.ContainsKey(gameObjectId))
            {
                return gameObjectsById[gameObjectId].GetComponent<T>();
            }
            else
            {
                Debug.LogErrorFormat("IdentifiableGameObjectManager Error: Game Object of id {0} is not registered", gameObjectId);
                return null;
            }
        }

        /// <summary>
        /// The result array runs parallel to the ids; entries for unknown ids are null.
        /// </summary>
        public static T[] GetComponents<T>(string[] gameObjectIds) where T : Component
        {
            T[] components = new T[gameObjectIds.Length];
            for(int i = 0; i < gameObjectIds.Length; i++)
            {
                components[i] = GetComponent<T>(gameObjectIds[i]);
            }

            return components;
        }

        public static bool IsGameObjectRegistered(string gameObjectId)
        {
            return gameObjectsById.ContainsKey(gameObjectId);
        }
    }
}
