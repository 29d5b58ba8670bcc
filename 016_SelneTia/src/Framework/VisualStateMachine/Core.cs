/*
 * Drives the on-screen side of the state machine: each state's prefab is loaded under the screen,
 * popup or message layer and tagged with the state name. A state change disables input, changes
 * the application location, calls exit handlers and instantiates the connection prefab. Its
 * AssetsLoadedEvent loads or reuses the target object, passes the cached payload to initialize
 * handlers and starts the connection logic. AddingViewEvent queues other layer children for
 * removal; CompletedEvent destroys them, then input and enter handlers resume at the end of the
 * frame. State objects are found again by tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.StateMachine;
using SelneTia.Framework.StateMachine.Impl;
using SelneTia.Framework.VisualStateMachine.Connections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SelneTia.Framework.VisualStateMachine
{
    [RequireComponent(typeof(VisualStateMachineBehaviour))]
    public class Core : MonoBehaviour
    {
        /// <summary>
        /// Method name invoked by reflection on handlers of IInitializeStateHandler&lt;&gt;.
        /// </summary>
        private static readonly string OnInitializeState = "OnInitializeState";
        /// <summary>
        /// Objects collected by OnAddingView during a transition and destroyed only when the
        /// connection completes, so the leaving views stay visible while it plays.
        /// </summary>
        private readonly Queue<GameObject> _unloadingQueue = new Queue<GameObject>();
        private IModelLocator _locator;
        [SerializeField] protected RectTransform ScreenLayer;
        [SerializeField] public RectTransform PopupLayer;
        [SerializeField] public RectTransform MessageLayer;
        protected AnalyticsModel AnalyticsModel
        {
            get { return _locator.Get<AnalyticsModel>(); }
        }

        protected ApplicationModel ApplicationModel
        {
            get { return _locator.Get<ApplicationModel>(); }
        }
        protected ErrorModel ErrorModel
        {
            get { return _locator.Get<ErrorModel>(); }
        }
		
        private VisualStateMachineBehaviour _stateMachine;
        private GameObject _currentStateGameObject;
        /// <summary>
        /// Connection object kept when KeepConnection is set; it is destroyed when the next
        /// transition's connection has loaded.
        /// </summary>
        private GameObject _lastConnectionObject;
        /// <summary>
        /// Payload of the transition in progress, held until the target state is loaded and passed
        /// to its initialize handlers.
        /// </summary>
        private object _cachedPayload;
        private EventSystem _eventSystem;

        private void Awake()
        {
            Log.Info(this, "Core.Awake");
            // Found among this object's children; the model properties above read through it.
            _locator = GetComponentInChildren<IModelLocator>();
        }

        private void Start()
        {
            _stateMachine = GetComponent<VisualStateMachineBehaviour>();
            StartUpStateMachine();
        }

        private void StartUpStateMachine()
        {
            _eventSystem = EventSystem.current;

            LoadStateResources(_stateMachine.CurrentState)
                .Then(currentObject =>
            {
                _currentStateGameObject = currentObject;
                // Subscribing only after the first state is loaded means changes raised before
                // then are not handled here.
                _stateMachine.StateChangedEvent += OnStateMachineChanged;
            }).Fail(error => Log.Error(this, "Core::StartUpStateMachine failed. Error: {0}", error.Message));
        }

        private Transform GetTransformFromLayer(BaseState state)
        {
            Transform parent;

            // Message and Popup go to their own layers; any other layer value falls back to the
            // screen layer.
            switch (state.Model.Layer)
            {
                case StateLayer.Message:
                    parent = MessageLayer.transform;
                    break;
                case StateLayer.Popup:
                    parent = PopupLayer.transform;
                    break;
                default:
                    parent = ScreenLayer.transform;
                    break;
            }

            return parent;
        }

        private IPromise<GameObject> LoadStateResources(BaseState state)
        {
			
            var loadPromise = new Promise<GameObject>();
            var assetPromise = AssetUtility.LoadPrefabsForState(state, GetTransformFromLayer(state));
            assetPromise.Then(asset =>
            {
                // Every descendant gets the state's name as its tag, which is how later lookups
                // find the state's object.
                AssignTagRecursively(asset.transform, state.Name);
                loadPromise.Dispatch(asset);
            })
                .Fail(error => loadPromise.ReportFail(error));
            return loadPromise;
        }

        private StateConnectionBehaviour LoadConnectionResources(BaseConnection connection)
        {
            // Connection prefabs always go under the screen layer, whatever the layers of the
            // states they join.
            var loadedAssest = AssetUtility.LoadPrefabForConnection(connection.Model, ScreenLayer.transform);
            var connectionBehaviour = loadedAssest.GetComponentInChildren<StateConnectionBehaviour>();
            return connectionBehaviour;
        }

        private void AssignTagRecursively(Transform targetTransform, string newTag)
        {
            targetTransform.gameObject.tag = newTag;
            foreach (Transform child in targetTransform)
            {
                AssignTagRecursively(child, newTag);
            }
        }

        private void OnStateMachineChanged(BaseConnection connection, object payload)
        {
            Log.Info(this, "OnStateMachineChanged: " + connection);
            // Input stays off until InvokeOnEnterStateAtEndOfFrame, or is turned back on below if
            // the connection prefab has no StateConnectionBehaviour.
            _eventSystem.enabled = false;

            if (payload != null)
            {
                Log.Info(this, "Carrying payload of type " + payload.GetType());
            }

            _cachedPayload = payload;

            ApplicationChangeLocation(connection);

            var fromState = connection.From as BaseState;
            // Looked up by tag because state objects carry their state name as tag; a null result
            // just skips the exit handlers.
            var fromObject = GetObjectInLayerWithTag(fromState.Model.Layer, fromState.Name);

            InvokeOnExitState(fromObject);

            var connectionBehaviour = LoadConnectionResources(connection);

            if (connectionBehaviour != null)
            {
                // These subscriptions happen before the connection's Start runs, so its
                // AssetsLoadedEvent reaches OnAssetsLoaded.
                connectionBehaviour.AddingViewEvent += OnAddingView;
                connectionBehaviour.CompletedEvent += OnConnectionCompleted;
                connectionBehaviour.AssetsLoadedEvent += OnAssetsLoaded;

                connectionBehaviour.Connection = connection;
                // A connection object kept from the previous transition is destroyed only now that
                // a new one has loaded.
                ClearLastConnection();
            }
            else
            {
                _eventSystem.enabled = true;
            }
        }

        private void ApplicationChangeLocation(BaseConnection connection)
        {
            string location = (connection.To as BaseState).Model.Location;

            // Example: a target location of "Lobby" while the current game category is HighRoller
            // becomes "HighLimitRoom"; any other pair is passed on unchanged.
            if (location == "Lobby" &&
                _locator.Get<GameModel>().CurrentCategory.Value == GameCategory.HighRoller)
            {
                location = "HighLimitRoom";
            }

            ApplicationModel.ChangeLocation(location);
        }

        private void InvokeOnExitState(GameObject fromState)
        {
            if (fromState != null)
            {
                var onExitStateHandlersOnFromState = fromState.GetComponentsInChildren<IExitStateHandler>();

                Array.ForEach(onExitStateHandlersOnFromState, c => c.OnExitState());
            }
        }

        private void LoadStateResourcesAndTransition(StateConnectionBehaviour connectionBehaviour)
        {
            var statePromise = LoadStateResources(connectionBehaviour.Connection.To as BaseState);
            statePromise.Then(loadedAsset =>
            {
                InvokeInitializeState(loadedAsset);
                // The old current object becomes the connection's from container before the field
                // is moved on to the loaded one.
                connectionBehaviour.CacheStates(_currentStateGameObject, loadedAsset);
                connectionBehaviour.ExecuteLogic();
                _currentStateGameObject = loadedAsset;
            })
                .Fail(error =>
                {
                    // The posted error carries a callback that repeats the whole load and
                    // transition for the same connection.
                    ErrorModel.Post(AssetError.GenericAssetError.WithCallBack(() => LoadStateResourcesAndTransition(connectionBehaviour)));
                    Log.Error(this, error.Message);
                });
        }

        private void OnAssetsLoaded(StateConnectionBehaviour connectionBehaviour)
        {
            Log.Info(this, "OnAssetsLoaded " + connectionBehaviour.Connection);

            var toState = connectionBehaviour.Connection.To as BaseState;

            if (toState.UserData != null)
            {

                // An existing object with the state's tag is reused instead of loading the prefab
                // again.
                if (!LayerContainsTag(toState.Model.Layer, toState.Name))
                {
                    LoadStateResourcesAndTransition(connectionBehaviour);
                }
                else
                {
                    var loadedAsset = GetObjectInLayerWithTag(toState.Model.Layer, toState.Name);
                    InvokeInitializeState(loadedAsset);
                    connectionBehaviour.CacheStates(_currentStateGameObject, loadedAsset);
                    connectionBehaviour.ExecuteLogic();
                    _currentStateGameObject = loadedAsset;
                }
            }
            else if (toState.UserData == null)
            {
                
                // Without user data no prefab is loaded and no connection logic runs. A bare
                // object named after UserDataType, tagged with the state name, hosts a new
                // component of that type.
                _currentStateGameObject = new GameObject(toState.UserDataType.Name);
                _currentStateGameObject.transform.SetParent(GetTransformFromLayer(connectionBehaviour.Connection.To as BaseState), false);
                _currentStateGameObject.tag = toState.Name;
                _currentStateGameObject.AddComponent(toState.UserDataType);
            }
        }

        private void OnAddingView(BaseState fromState, BaseState toState)
        {
            // Screen targets clear the message and popup layers, and the screen layer too when the
            // target has user data. Popup targets clear the message layer and, with user data, the
            // popup layer. Other targets clear the message layer only with user data.
            if (toState.Model.Layer == StateLayer.Screen)
            {
                PrepareToUnloadChildren(MessageLayer, toState.Name);
                PrepareToUnloadChildren(PopupLayer, toState.Name);
                if (toState.UserData != null)
                {
                    PrepareToUnloadChildren(ScreenLayer, toState.Name);
                }
            }
            else if (toState.Model.Layer == StateLayer.Popup)
            {
                PrepareToUnloadChildren(MessageLayer, toState.Name);
                if (toState.UserData != null)
                {
                    PrepareToUnloadChildren(PopupLayer, toState.Name);
                }
            }
            else if (toState.UserData != null)
            {
                PrepareToUnloadChildren(MessageLayer, toState.Name);
            }
        }

        private void OnConnectionCompleted(StateConnectionBehaviour connectionBehaviour)
        {
            // Unsubscribing first stops this connection from calling back into Core once it has
            // been destroyed or kept.
            FinaliseConnection(connectionBehaviour);
            foreach (var go in _unloadingQueue)
            {
                Destroy(go);
            }
            _unloadingQueue.Clear();
            var toState = connectionBehaviour.Connection.To as BaseState;
            var toGameObject = GetObjectInLayerWithTag(toState.Model.Layer, toState.Name);
            // Enter handlers and input wait until the end of the frame, after the queued Destroy
            // calls have taken effect.
            StartCoroutine(InvokeOnEnterStateAtEndOfFrame(toGameObject));
        }

        private void FinaliseConnection(StateConnectionBehaviour connectionBehaviour)
        {
            connectionBehaviour.AddingViewEvent -= OnAddingView;
            connectionBehaviour.CompletedEvent -= OnConnectionCompleted;
            // A kept connection loses only its behaviour component; its object stays until
            // ClearLastConnection runs on the next transition.
            if (!connectionBehaviour.KeepConnection)
            {
                DestroyObject(connectionBehaviour.gameObject);
            }
            else
            {
                _lastConnectionObject = connectionBehaviour.gameObject;
                DestroyObject(connectionBehaviour);
            }
        }

        private void ClearLastConnection()
        {
            if (_lastConnectionObject != null)
            {
                DestroyObject(_lastConnectionObject);
                _lastConnectionObject = null;
            }
        }

        private void InvokeOnEnterState(GameObject toState)
        {
            if (toState)
            {
                var toStatehandlers = toState.GetComponentsInChildren<IEnterStateHandler>();
                Array.ForEach(toStatehandlers, c => c.OnEnterState());
            }
        }

        private void InvokeInitializeState(GameObject toState)
        {
            // With no payload, no initialize handler is called.
            if (_cachedPayload == null)
            {
                return;
            }

            object[] paramArray = { _cachedPayload };

            // Inactive children are included, so hidden presenters and views also receive the
            // payload.
            var presenters = toState.GetComponentsInChildren<PresenterBehaviour>(true);
            InvokeMethodFromInterfaceOnAll(presenters, typeof(IInitializeStateHandler<>), OnInitializeState, paramArray);

            var views = toState.GetComponentsInChildren<BasicViewBehaviour>(true);
            InvokeMethodFromInterfaceOnAll(views, typeof(IInitializeStateHandler<>), OnInitializeState, paramArray);
        }

        private void InvokeMethodFromInterfaceOnAll(object[] targets, Type interfaceType, string methodName, object[] parameters)
        {
            // Parameter types are taken once from the runtime types of the arguments, then reused
            // for every target.
            Type[] parameterTypes = parameters.Select(p => p.GetType()).ToArray();

            foreach (object target in targets)
            {
                InvokeMethodFromInterface(target, interfaceType, methodName, parameters, parameterTypes);
            }
        }

        private void InvokeMethodFromInterface(object instance, Type interfaceType, string methodName, object[] parameters, Type[] parameterTypes)
        {
            Type instanceType = instance.GetType();

            Type[] implementedInterfaces = instanceType.GetInterfaces();

            // Matches any closed form of the generic interface; the method is then found by name
            // and payload type. Example: a GatePayload reaching GateNode, which implements
            // IInitializeStateHandler<GatePayload>, calls its OnInitializeState(GatePayload).
            bool hasInterfaceType = Array.Exists(implementedInterfaces, i => i.IsGenericType && i.GetGenericTypeDefinition() == interfaceType);
            
            if (hasInterfaceType)
            {
                var method = instanceType.GetMethod(methodName, parameterTypes);

                if (method == null)
                {
                    string typeNamesAsStrings = string.Join(", ", parameterTypes.Select(t => t.ToString()).ToArray());
                    // A handler whose OnInitializeState takes another type is skipped with a
                    // warning rather than called.
                    Log.Warn(this, "{0} on {1} is not passed a payload with the correct type. Passing parameters of type: {2}", methodName, instanceType, typeNamesAsStrings);
                }
                else
                {
                    method.Invoke(instance, parameters);
                }
            }
        }

        private IEnumerator InvokeOnEnterStateAtEndOfFrame(GameObject toState)
        {
            yield return new WaitForEndOfFrame();
            _eventSystem.enabled = true;
            InvokeOnEnterState(toState);
        }

        private bool LayerContainsTag(StateLayer layer, string tag)
        {
            // Searches the whole scene by tag, and FindGameObjectWithTag returns only active
            // objects.
            return GameObject.FindGameObjectWithTag(tag) != null;
        }

        private GameObject GetObjectInLayerWithTag(StateLayer layer, string tag)
        {
            return GameObject.FindGameObjectWithTag(tag);
        }

        private void PrepareToUnloadChildren(RectTransform canvas, string excludingTag)
        {
            foreach (Transform child in canvas.transform)
            {
                // Children tagged with the target state's name, or with the tag TagSettings gives
                // for Lobby3DBatchMesh, are never queued.
                if (!child.CompareTag(excludingTag) && !child.CompareTag(AssetUtility.TagSettings.GetTagByName(SerializedObject.TagSettings.Tag.Lobby3DBatchMesh)))
                {
                    _unloadingQueue.Enqueue(child.gameObject);
                }
            }
        }
    }
}
