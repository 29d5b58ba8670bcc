/*
 * Drives the visible side of the state machine: each state's prefab is loaded under one of three
 * layers (screen, popup, message) and tagged with the state name, and each state change is played
 * through a connection prefab. Start loads the current state and only then subscribes to
 * StateChangedEvent. A change turns UI input off, runs exit handlers on the old state and loads
 * the connection, whose events then drive the rest. AddingViewEvent queues other layer children
 * for removal, AssetsLoadedEvent loads or reuses the target and initializes it with the cached
 * payload, and CompletedEvent destroys the queue and, after the frame ends, turns input back on
 * and runs enter handlers. State objects are looked up by tag throughout, and the payload, current
 * state object, unload queue and kept connection object are shared between these callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.SerializedObject;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.StateMachine.Impl;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.VisualStateMachine.Connections;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Errors.Impl;
using SelneTia.Framework.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using DebugUI = UnityEngine.Debug;
using PresenterBehaviour = SelneTia.JalraTo.Mvp.Presenters.PresenterBehaviour;
using BasicViewBehaviour = SelneTia.JalraTo.Mvp.Views.BasicViewBehaviour;

namespace SelneTia.JalraTo.VisualStateMachine
{
    using Debug = SelneTia.JalraTo.Core.Debugger;

    [RequireComponent(typeof (VisualStateMachineBehaviour))]
    public class Core : MonoBehaviour
    {
        /// <summary>
        /// These getters ask _locator on every access, so they work only after Awake has set it.
        /// </summary>
        protected IAnalyticsModel AnalyticsModel => _locator.Get<IAnalyticsModel>();
        protected IApplicationModel ApplicationModel => _locator.Get<IApplicationModel>();
        protected ErrorModel ErrorModel => _locator.Get<ErrorModel>();

        [SerializeField]
        protected RectTransform ScreenLayer;
        [SerializeField]
        public RectTransform PopupLayer;
        [SerializeField]
        public RectTransform MessageLayer;

        private IModelLocator _locator;
        private Queue<GameObject> _unloadingQueue = new Queue<GameObject>();
        static readonly string OnInitializeState = "OnInitializeState";

        private VisualStateMachineBehaviour _stateMachine;
        private GameObject _currentStateGameObject;
        private GameObject _lastConnectionObject;
        private object _cachedPayload;
        
        private void Awake()
        {
            // Awake runs before Start, so the locator is in place when StartUpStateMachine and the
            // change handlers use the model getters.
            _locator = GetComponentInChildren<IModelLocator>();
        }

        private void Start()
        {
            _stateMachine = GetComponent<VisualStateMachineBehaviour>();
            StartUpStateMachine();
        }

        private void StartUpStateMachine()
        {
            // This cached EventSystem is switched off for the length of every transition and on
            // again at its end.
            _eventSystem = EventSystem.current ? EventSystem.current : FindObjectOfType<EventSystem>();
            // The handler is subscribed only once the first state has loaded, so a state change
            // raised before then never reaches OnStateMachineChanged.
            LoadStateResources(_stateMachine.CurrentState).Then(currentObject =>
            {
                _currentStateGameObject = currentObject;
                _stateMachine.StateChangedEvent += OnStateMachineChanged;
            }).Fail(error =>
            {
                Debug.LogError(this, "Core::StartUpStateMachine failed. Error: {0}", error.Message);
            });
        }

        private Transform GetTransformFromLayer(BaseState state)
        {
            Transform layer;
            // Message and Popup map to their own layers; every other layer value, Screen included,
            // falls to ScreenLayer.
            switch (state.Model.Layer)
            {
                case StateLayer.Message:
                    layer = MessageLayer.transform;
                    break;
                case StateLayer.Popup:
                    layer = PopupLayer.transform;
                    break;
                default:
                    layer = ScreenLayer.transform;
                    break;
            }
            return layer;
        }

        /// <summary>
        /// Wraps the asset promise so the tag is set before any caller's Then runs; a load failure
        /// is passed on unchanged.
        /// </summary>
        private IPromise<GameObject> LoadStateResources(BaseState state)
        {
            var promise = new Promise<GameObject>();

            AssetUtility.LoadPrefabsForState(state, GetTransformFromLayer(state))
                .Then(asset =>
                {
                    // Tagging every descendant with the state name is what lets the tag lookups
                    // and PrepareToUnloadChildren find or keep this state's objects; Unity throws
                    // if the name is not a tag defined in the project.
                    AssignTagRecursively(asset.transform, state.Name);
                    promise.Dispatch(asset);
                })
                .Fail(error =>
                {
                    promise.ReportFail(error);
                });
            return promise;
        }

        private StateConnectionBehaviour LoadConnectionResources(BaseConnection connection)
        {
            // Connection prefabs are always placed under ScreenLayer and loaded synchronously; the
            // result is null when the prefab has no StateConnectionBehaviour, which
            // OnStateMachineChanged checks.
            var asset = AssetUtility.LoadPrefabForConnection(connection.Model, ScreenLayer.transform);
            var connectionBehaviour = asset.GetComponentInChildren<StateConnectionBehaviour>();

            return connectionBehaviour;
        }

        /// <summary>
        /// Walks the whole hierarchy depth first, one call per transform.
        /// </summary>
        private void AssignTagRecursively(Transform targetTransform, string newTag)
        {
            targetTransform.gameObject.tag = newTag;
            foreach (Transform childrenTransform in targetTransform)
            {
                AssignTagRecursively(childrenTransform, newTag);
            }
        }


        private void OnStateMachineChanged(BaseConnection connection, object payload)
        {
            // Input stays off until InvokeOnEnterStateAtEndOfFrame or the no-connection branch
            // below turns it back on.
            _eventSystem.enabled = false;
                
            // The payload is only used later, when the connection reports its assets loaded; a
            // second change before then overwrites it.
            _cachedPayload = payload;

            ApplicationChangeLocation(connection);

            var fromState = connection.From as BaseState;
            var fromStateObject = GetObjectInLayerWithTag(fromState.Model.Layer, fromState.Name);
            // Exit handlers run on the old state before the connection is even loaded, so they see
            // the old scene intact.
            InvokeOnExitState(fromStateObject);

            var connectionBehaviour = LoadConnectionResources(connection);
            if (connectionBehaviour != null)
            {
                // The connection drives the rest of the transition through these three events,
                // which arrive in OnAddingView, OnAssetsLoaded and OnConnectionCompleted.
                connectionBehaviour.AddingViewEvent += OnAddingView;
                connectionBehaviour.CompletedEvent += OnConnectionCompleted;
                connectionBehaviour.AssetsLoadedEvent += OnAssetsLoaded;
                connectionBehaviour.Connection = connection;

                // A connection kept from the previous change is destroyed only once a new
                // connection exists to replace it.
                ClearLastConnection();
            }
            else
            {
                // With no connection nothing else would turn input back on, and no target state is
                // loaded in this case.
                _eventSystem.enabled = true;
            }
        }

        /// <summary>
        /// Reports the target state's location to the application model; for example, a target of
        /// "Lobby" while the current game category is HighLimit is reported as "HighLimitRoom", and
        /// every other location passes through unchanged.
        /// </summary>
        private void ApplicationChangeLocation(BaseConnection connection)
        {
            var toState = connection.To as BaseState;
            var location = toState.Model.Location;
            
            if (location == "Lobby")
            {
                var model = _locator.Get<ICashmanGameModel>();
                if (model.CurrentGameCategory == GameCategory.HighLimit)
                {
                    location = "HighLimitRoom";
                }
            }
            ApplicationModel.ChangeLocation(location);
        }

        private void InvokeOnExitState(GameObject fromState)
        {
            if (fromState != null)
            {
                // The true argument includes inactive children, so hidden parts of the state are
                // told as well.
                var onExitStateHandlers = fromState.GetComponentsInChildren<IExitStateHandler>(true);
                Array.ForEach(onExitStateHandlers, c => { c.OnExitState(); });
                // The Framework generation's presenters and views on a state hear of it too.
                Array.ForEach(fromState.GetComponentsInChildren<Framework.StateMachine.IExitStateHandler>(true), c => { c.OnExitState(); });
            }
        }

        /// <summary>
        /// On success the target is initialized, handed to the connection with the previous state
        /// object, its logic run, and only then becomes current; on failure a generic asset error
        /// is posted whose callback retries this same method with the same connection.
        /// </summary>
        private void LoadStateResourcesAndTransition(StateConnectionBehaviour connectionBehaviour)
        {
            LoadStateResources(connectionBehaviour.Connection.To as BaseState)
                .Then(loadedAsset =>
                {
                    InvokeInitializeState(loadedAsset);

                    // CacheStates must get the old object before _currentStateGameObject is
                    // overwritten below.
                    connectionBehaviour.CacheStates(_currentStateGameObject, loadedAsset);
                    connectionBehaviour.ExecuteLogic();

                    _currentStateGameObject = loadedAsset;
                })
                .Fail(error =>
                {
                    var errorModel = ErrorModel;
                    errorModel.Post(AssetError.GenericAssetError.WithCallBack(() =>
                    {
                        LoadStateResourcesAndTransition(connectionBehaviour);
                    }, false));

                    Debug.LogError(this, error.Message);
                });
        }

        /// <summary>
        /// Three cases: a state with UserData and no tagged object is loaded, one whose tagged
        /// object already exists is reused, and one without UserData gets a bare object built here.
        /// </summary>
        private void OnAssetsLoaded(StateConnectionBehaviour connectionBehaviour)
        {
            var toState = connectionBehaviour.Connection.To as BaseState;
            if (toState.UserData != null)
            {
                // The check is by tag alone, so a state whose objects are still in the scene is
                // initialized again instead of loaded twice.
                if (!LayerContainsTag(toState.Model.Layer, toState.Name))
                {
                    LoadStateResourcesAndTransition(connectionBehaviour);
                }
                else
                {
                    var toStateObject = GetObjectInLayerWithTag(toState.Model.Layer, toState.Name);
                    // Initialization happens before ExecuteLogic, so handlers hold their payload
                    // before the connection starts moving views.
                    InvokeInitializeState(toStateObject);

                    connectionBehaviour.CacheStates(_currentStateGameObject, toStateObject);
                    connectionBehaviour.ExecuteLogic();

                    _currentStateGameObject = toStateObject;
                }
            }
            else if(toState.UserData == null)
            {
                // States without UserData get an empty object named after UserDataType with a
                // component of that type.
                _currentStateGameObject = new GameObject(toState.UserDataType.Name);
                // Passing false keeps the layer's local transform instead of the world position.
                _currentStateGameObject.transform.SetParent(GetTransformFromLayer(connectionBehaviour.Connection.To as BaseState), false);
                _currentStateGameObject.tag = toState.Name;
                // AddComponent needs UserDataType to be a Component type; this branch runs no
                // initialize handlers and does not call ExecuteLogic.
                _currentStateGameObject.AddComponent(toState.UserDataType);
            }
        }

        /// <summary>
        /// Chooses what to clear by target layer: a Screen target clears Message and Popup, and
        /// Screen too when it has UserData; a Popup target clears Message, and Popup when it has
        /// UserData; a Message target clears Message only when it has UserData. For example, a
        /// popup with UserData queues every Message and Popup child not tagged with its name.
        /// </summary>
        private void OnAddingView(BaseState fromState, BaseState toState)
        {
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
            else
            {
                if (toState.UserData != null)
                {
                    PrepareToUnloadChildren(MessageLayer, toState.Name);
                }
            }
        }

        /// <summary>
        /// The connection is finalized and queued objects destroyed first; enter handlers are
        /// deferred to the scheduler so they run only after those destructions take effect.
        /// </summary>
        private void OnConnectionCompleted(StateConnectionBehaviour connectionBehaviour)
        {
            FinaliseConnection(connectionBehaviour);
            // Unity's Destroy takes effect after the current update, which is why the enter
            // handlers wait for the end of the frame.
            foreach (var o in _unloadingQueue)
            {
                Destroy(o);
            }
            _unloadingQueue.Clear();
            
            var toState = connectionBehaviour.Connection.To as BaseState;
            var toStateObject = GetObjectInLayerWithTag(toState.Model.Layer, toState.Name);
            
            // The coroutine runs on the CoroutineScheduler singleton, so its life does not depend
            // on this component.
            SingletonBehaviour<CoroutineScheduler>.Instance.StartCoroutine (
                    InvokeOnEnterStateAtEndOfFrame(toStateObject)
                );
        }

        /// <summary>
        /// Kept connections leave their GameObject in the scene until the next change calls
        /// ClearLastConnection; only the behaviour component is removed now.
        /// </summary>
        private void FinaliseConnection(StateConnectionBehaviour connectionBehaviour)
        {
            connectionBehaviour.AddingViewEvent -= OnAddingView;
            connectionBehaviour.CompletedEvent -= OnConnectionCompleted;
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

        /// <summary>
        /// Handlers of both interface generations are called, inactive children included.
        /// </summary>
        private void InvokeOnEnterState(GameObject toState)
        {
            if (toState)
            {
                var onEnterStateHandlers = toState.GetComponentsInChildren<IEnterStateHandler>(true);
                Array.ForEach(onEnterStateHandlers, c => { c.OnEnterState(); });
                Array.ForEach(toState.GetComponentsInChildren<Framework.StateMachine.IEnterStateHandler>(true), c => { c.OnEnterState(); });
            }
        }

        /// <summary>
        /// Runs after all enter handlers, as InvokeOnEnterStateAtEndOfFrame calls it second, and
        /// only for this namespace's interface.
        /// </summary>
        private void InvokeOnEnterStateFinally(GameObject toState)
        {
            if (toState)
            {
                var onEnterStateHandlers = toState.GetComponentsInChildren<IEnterStateFinallyHandler>(true);
                Array.ForEach(onEnterStateHandlers, c => { c.OnEnterStateFinally(); });
            }
        }

        /// <summary>
        /// With no cached payload no initialize handler is called at all, so a state entered
        /// without payload keeps whatever its handlers stored before.
        /// </summary>
        private void InvokeInitializeState(GameObject toState)
        {
            if (_cachedPayload == null)
                return;

            // Reflection is used because the handler interface is generic over the payload type,
            // which is known only at run time.
            var parameters = new[] {_cachedPayload};

            var presenters = toState.GetComponentsInChildren<PresenterBehaviour>(true);
            InvokeMethodFromInterfaceOnAll(presenters, typeof (IInitializeStateHandler<>), OnInitializeState, parameters);

            var views = toState.GetComponentsInChildren<BasicViewBehaviour>(true);
            InvokeMethodFromInterfaceOnAll(views, typeof (IInitializeStateHandler<>), OnInitializeState, parameters);

            // Order is this namespace's interface on presenters then views, then the Framework
            // interface on presenters of both generations and on Framework views.
            InvokeMethodFromInterfaceOnAll(presenters, typeof (Framework.StateMachine.IInitializeStateHandler<>), OnInitializeState, parameters);
            InvokeMethodFromInterfaceOnAll(toState.GetComponentsInChildren<Framework.Mvp.PresenterBehaviour>(true), typeof (Framework.StateMachine.IInitializeStateHandler<>), OnInitializeState, parameters);
            InvokeMethodFromInterfaceOnAll(toState.GetComponentsInChildren<Framework.Mvp.BasicViewBehaviour>(true), typeof (Framework.StateMachine.IInitializeStateHandler<>), OnInitializeState, parameters);
        }
        
        private void InvokeMethodFromInterfaceOnAll(object[] targets, Type interfaceType, string methodName, object[] parameters)
        {
            // Types come from the runtime values; the payload cannot be null here since
            // InvokeInitializeState returned early for null.
            var parameterTypes = parameters.Select(p => p.GetType()).ToArray();

            foreach (object target in targets)
            {
                InvokeMethodFromInterface(target, interfaceType, methodName, parameters, parameterTypes);
            }
        }

        private void InvokeMethodFromInterface(object instance, Type interfaceType, string methodName, object[] parameters, Type[] parameterTypes)
        {
            Type instanceType = instance.GetType();

            var interfaces = instanceType.GetInterfaces();
            // Matches the generic definition with any type argument, so
            // IInitializeStateHandler<object> and IInitializeStateHandler of any other type both
            // count.
            var implements = Array.Exists(interfaces, i => i.IsGenericType && i.GetGenericTypeDefinition() == interfaceType);
            if (!implements) return; // the object does not implement the specified interface in any fashion

            // Looks up a public method by name and these exact argument types; when none is found
            // the target is skipped without a call.
            var method = instanceType.GetMethod(methodName, parameterTypes);
            if (method == null)
            {
                var error = String.Join(", ", parameterTypes.Select(t => t.ToString()).ToArray());
            }
            else
            {
                method.Invoke(instance, parameters);
            }
        }

        private IEnumerator InvokeOnEnterStateAtEndOfFrame(GameObject toState)
        {
            // wait for end of frame -> allow oldstates to be unloaded
            yield return new WaitForEndOfFrame();

            // turn the event system on after exit state has been called on all views
            _eventSystem.enabled = true;
            
            // Enter handlers all run before any enter-finally handler.
            InvokeOnEnterState(toState);
            InvokeOnEnterStateFinally(toState);
        }

        private bool LayerContainsTag(StateLayer layer, string tag)
        {
            // FindGameObjectWithTag returns one active object with the tag, searching the whole
            // scene.
            var stateObject = GameObject.FindGameObjectWithTag(tag);
            return stateObject != null;
        }

        private GameObject GetObjectInLayerWithTag(StateLayer layer, string tag)
        {
            var stateObject = GameObject.FindGameObjectWithTag(tag);
            return stateObject;
        }

        /// <summary>
        /// Only direct children of the layer are examined; those tagged with the target state's
        /// name or the Lobby3DBatchMesh tag stay, and the rest are only queued, to be destroyed in
        /// OnConnectionCompleted.
        /// </summary>
        private void PrepareToUnloadChildren(RectTransform canvas, string excludingTag)
        {
            var children = canvas.transform;

            foreach (Transform child in children)
            {
                if (!child.CompareTag(excludingTag) && !child.CompareTag(AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Lobby3DBatchMesh)))
                {
                    _unloadingQueue.Enqueue(child.gameObject);
                }
            }
        }
        
#region EventSystem

        /// <summary>
        /// Shared by the start-up, the change handler and the end-of-frame coroutine that turns it
        /// back on.
        /// </summary>
        private EventSystem _eventSystem;
#endregion
    }
}
