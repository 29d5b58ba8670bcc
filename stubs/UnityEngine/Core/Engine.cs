// Part of the UnityEngine stand-in (Unity engine): the one frame loop and the registry of live objects. The Player (or a test) drives it:
//   Engine.ResourcesFolder, Engine.AddResource(path, asset), Engine.AddBundleAsset(bundle, name, asset) and Engine.CreateAsset(name)
//   feed Resources.Load, bundles and prefabs;
//   Application's paths, version and platform, and Screen's size, have setters;
//   Engine.AddScene(name, build) registers the scenes by build index; SceneManager.LoadScene builds them;
//   Engine.Build(action) makes objects whose scripts wake (Awake, OnEnable) only when the action is over, as a scene load does;
//   Engine.Frame(seconds) runs one frame: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, destruction, end-of-frame coroutines;
//   Engine.FeedTouch/FeedKey give the input of the next frame;
//   Engine.Pause(bool), Engine.Focus(bool) and Engine.Quit() send OnApplicationPause, OnApplicationFocus and OnApplicationQuit; Engine.QuitRequested tells Application.Quit was called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine.Core
{
    public static class Engine
    {
        private sealed class PendingDestroy
        {
            public Object Target;
            public float Due;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _scripts = new List<MonoBehaviour>();
        private static readonly List<ScriptableObject> _scriptables = new List<ScriptableObject>();
        private static readonly List<PendingDestroy> _toDestroy = new List<PendingDestroy>();
        private static readonly List<MonoBehaviour> _toWake = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> _toWakeSet = new HashSet<MonoBehaviour>();
        private static int _building;
        private static string _resourcesFolder;
        private static float _fixedTime;
        private const int MaxFixedSteps = 10;

        // Set by Application.Quit: the Player stops its loop and calls Quit().
        public static bool QuitRequested { get; internal set; }

        #region The Player's entry points

        // Registers a scene; its build index is the order of registration. The build action
        // makes the scene's root objects when SceneManager loads it.
        public static void AddScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        // Runs build with the waking of scripts held back, then wakes them all in the order they
        // were made: fields set in build are in place by Awake.
        public static void Build(Action build)
        {
            _building++;
            try
            {
                build();
            }
            finally
            {
                _building--;
                if (_building == 0)
                {
                    MonoBehaviour[] waking = _toWake.ToArray();
                    _toWake.Clear();
                    _toWakeSet.Clear();
                    foreach (MonoBehaviour script in waking)
                    {
                        Refresh(script);
                    }
                }
            }
        }

        // Where Resources.Load finds its files; by default the Resources folder of the project
        // (016_SelneTia/Resources) found above the working directory.
        public static string ResourcesFolder
        {
            get
            {
                if (_resourcesFolder == null)
                {
                    for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null && _resourcesFolder == null; dir = dir.Parent)
                    {
                        string candidate = Path.Combine(dir.FullName, "016_SelneTia", "Resources");
                        if (Directory.Exists(candidate))
                        {
                            _resourcesFolder = candidate;
                        }
                    }
                    _resourcesFolder = _resourcesFolder ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources");
                }
                return _resourcesFolder;
            }
            set { _resourcesFolder = value; }
        }

        // An object that Resources.Load(path) answers, before any file.
        public static void AddResource(string path, Object asset)
        {
            Resources.Register(path, asset);
        }

        // An asset that a downloaded bundle of that name answers by its name.
        public static void AddBundleAsset(string bundle, string name, Object asset)
        {
            AssetBundle.Register(bundle, name, asset);
        }

        // A prefab held as an asset (for Resources or an AssetBundle): never in a scene, never
        // woken; Instantiate makes live copies of it.
        public static GameObject CreateAsset(string name)
        {
            GameObject asset = new GameObject(name);
            asset._isAsset = true;
            asset._scene = null;
            return asset;
        }

        // Input of the next frame.
        public static void FeedTouch(Touch touch)
        {
            Input.Feed(touch);
        }

        public static void FeedKey(KeyCode key)
        {
            Input.Feed(key);
        }

        // One frame of deltaTime seconds of real time.
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            _objects.RemoveAll(o => o._destroyed);
            _scripts.RemoveAll(s => s._destroyed);
            SceneManager.ProcessLoads();
            Networking.UnityWebRequest.PollAll();
            RunStarts();
            RunFixedUpdates();
            foreach (MonoBehaviour script in _scripts.ToArray())
            {
                if (script._isEnabled && script._started && !script._destroyed)
                {
                    Messages.Call(script, "Update");
                }
            }
            Coroutines.Resume(false);
            Invocations.Run();
            foreach (MonoBehaviour script in _scripts.ToArray())
            {
                if (script._isEnabled && script._started && !script._destroyed)
                {
                    Messages.Call(script, "LateUpdate");
                }
            }
            // The cameras render: the scripts beside each get OnPostRender (a native plug-in's
            // render event is issued there).
            foreach (Camera camera in Camera.allCameras)
            {
                foreach (MonoBehaviour script in camera.GetComponents<MonoBehaviour>())
                {
                    if (script._isEnabled && script._started && !script._destroyed)
                    {
                        Messages.Call(script, "OnPostRender");
                    }
                }
            }
            DestroyDue();
            Coroutines.Resume(true);
            DestroyDue();
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        public static void Focus(bool focused)
        {
            Broadcast("OnApplicationFocus", focused);
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour script in _scripts.ToArray())
            {
                if (!script._destroyed && script._gameObject.activeInHierarchy)
                {
                    Messages.Call(script, message, args);
                }
            }
        }

        // OnApplicationQuit to every script, then everything is destroyed and the prefs saved.
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            foreach (GameObject gameObject in _objects.ToArray())
            {
                if (!gameObject._destroyed && gameObject._transform._parent == null)
                {
                    DestroyNow(gameObject);
                }
            }
            PlayerPrefs.Save();
        }

        // Forgets every object, coroutine, scene, registered resource, open bundle, request in flight and clock, and
        // reads the prefs and bundle cache anew from the (new) paths: a fresh start for tests.
        public static void Reset()
        {
            foreach (GameObject gameObject in _objects)
            {
                gameObject._destroyed = true;
                foreach (Component component in gameObject._components)
                {
                    component._destroyed = true;
                }
            }
            _objects.Clear();
            _scripts.Clear();
            _scriptables.Clear();
            _toDestroy.Clear();
            _toWake.Clear();
            _toWakeSet.Clear();
            _building = 0;
            _fixedTime = 0f;
            QuitRequested = false;
            Coroutines.Clear();
            Invocations.Clear();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            AssetBundle.Reset();
            UnityEngine.Networking.UnityWebRequest.Reset();
            Caching.Reset();
            Time.Reset();
        }

        #endregion

        #region Registry

        internal static void Register(GameObject gameObject)
        {
            _objects.Add(gameObject);
            gameObject._scene = SceneManager.SceneForNewObjects();
        }

        internal static void Register(MonoBehaviour script)
        {
            _scripts.Add(script);
        }

        internal static void Register(ScriptableObject scriptable)
        {
            _scriptables.Add(scriptable);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject gameObject in _objects.ToArray())
            {
                if (!gameObject._destroyed)
                {
                    yield return gameObject;
                }
            }
        }

        // Objects of the type that are alive: components of active objects, or ScriptableObjects.
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject gameObject in LiveObjects())
                {
                    if (gameObject.activeInHierarchy)
                    {
                        yield return gameObject;
                    }
                }
                yield break;
            }
            foreach (ScriptableObject scriptable in _scriptables.ToArray())
            {
                if (!scriptable._destroyed && type.IsInstanceOfType(scriptable))
                {
                    yield return scriptable;
                }
            }
            foreach (GameObject gameObject in LiveObjects())
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in gameObject._components.ToArray())
                {
                    if (GameObject.Matches(type, component))
                    {
                        yield return component;
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> Roots(SceneData scene)
        {
            foreach (GameObject gameObject in LiveObjects())
            {
                if (gameObject._transform._parent == null && gameObject._scene == scene)
                {
                    yield return gameObject;
                }
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            Component component = target as Component;
            GameObject gameObject = component != null ? component._gameObject : target as GameObject;
            if (gameObject != null)
            {
                gameObject.Root._scene = SceneManager.DontDestroyOnLoadScene;
            }
        }

        #endregion

        #region Life of scripts

        // Brings a script to the state its object and its enabled flag call for: Awake once the
        // object is active, then OnEnable or OnDisable; an object made inactive loses its coroutines.
        internal static void Refresh(MonoBehaviour script)
        {
            if (script._destroyed || script._gameObject == null)
            {
                return;
            }
            if (_building > 0)
            {
                if (_toWakeSet.Add(script))
                {
                    _toWake.Add(script);
                }
                return;
            }
            bool active = script._gameObject.activeInHierarchy;
            if (active && !script._awoken)
            {
                script._awoken = true;
                Messages.Call(script, "Awake");
                if (script._destroyed)
                {
                    return;
                }
                active = script._gameObject.activeInHierarchy;
            }
            bool enable = active && script._enabled;
            if (enable && !script._isEnabled)
            {
                script._isEnabled = true;
                Messages.Call(script, "OnEnable");
            }
            else if (!enable && script._isEnabled)
            {
                script._isEnabled = false;
                Messages.Call(script, "OnDisable");
            }
            if (!script._gameObject.activeInHierarchy)
            {
                Coroutines.StopAll(script);
            }
        }

        internal static void RefreshTree(GameObject top)
        {
            foreach (GameObject gameObject in Subtree(top))
            {
                foreach (Component component in gameObject._components.ToArray())
                {
                    MonoBehaviour script = component as MonoBehaviour;
                    if (script != null)
                    {
                        Refresh(script);
                    }
                }
            }
        }

        private static List<GameObject> Subtree(GameObject top)
        {
            List<GameObject> result = new List<GameObject>();
            AddSubtree(top._transform, result);
            return result;
        }

        private static void AddSubtree(Transform transform, List<GameObject> result)
        {
            result.Add(transform._gameObject);
            foreach (Transform child in transform._children.ToArray())
            {
                AddSubtree(child, result);
            }
        }

        // Start, before the first Update of each enabled script; scripts made in a Start get theirs in the same frame.
        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour script in _scripts.ToArray())
                {
                    if (script._started || !script._isEnabled || script._destroyed)
                    {
                        continue;
                    }
                    any = true;
                    script._started = true;
                    IEnumerator routine = Messages.Call(script, "Start") as IEnumerator;
                    if (routine != null && !script._destroyed)
                    {
                        Coroutines.Start(script, routine, null);
                    }
                }
            }
        }

        // FixedUpdate once for each fixed step of game time that the frame covered.
        private static void RunFixedUpdates()
        {
            _fixedTime += Time.deltaTime;
            Time._inFixedUpdate = true;
            try
            {
                for (int step = 0; step < MaxFixedSteps && Time.fixedDeltaTime > 0f && _fixedTime >= Time.fixedDeltaTime; step++)
                {
                    _fixedTime -= Time.fixedDeltaTime;
                    foreach (MonoBehaviour script in _scripts.ToArray())
                    {
                        if (script._isEnabled && script._started && !script._destroyed)
                        {
                            Messages.Call(script, "FixedUpdate");
                        }
                    }
                }
            }
            finally
            {
                Time._inFixedUpdate = false;
            }
            _fixedTime %= Math.Max(Time.fixedDeltaTime, 1E-6f);
        }

        // Tells the scripts of the object and its children that their parent changed, and the
        // old and new parents' scripts that their children did.
        internal static void ParentChanged(Transform transform, Transform oldParent)
        {
            foreach (GameObject gameObject in Subtree(transform._gameObject))
            {
                Send(gameObject, "OnTransformParentChanged");
            }
            if (oldParent != null)
            {
                Send(oldParent._gameObject, "OnTransformChildrenChanged");
            }
            if (transform._parent != null)
            {
                Send(transform._parent._gameObject, "OnTransformChildrenChanged");
            }
        }

        private static void Send(GameObject gameObject, string message)
        {
            if (_building > 0 || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject._components.ToArray())
            {
                MonoBehaviour script = component as MonoBehaviour;
                if (script != null && script._isEnabled)
                {
                    Messages.Call(script, message);
                }
            }
        }

        #endregion

        #region Destruction

        internal static void QueueDestroy(Object target, float delay)
        {
            PendingDestroy pending = new PendingDestroy();
            pending.Target = target;
            pending.Due = Time.time + delay;
            _toDestroy.Add(pending);
        }

        private static void DestroyDue()
        {
            foreach (PendingDestroy pending in _toDestroy.ToArray())
            {
                if (pending.Due <= Time.time)
                {
                    _toDestroy.Remove(pending);
                    DestroyNow(pending.Target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!Object.IsAlive(target))
            {
                return;
            }
            GameObject gameObject = target as GameObject;
            if (gameObject != null)
            {
                DestroyGameObject(gameObject);
                return;
            }
            if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            MonoBehaviour script = target as MonoBehaviour;
            if (script != null)
            {
                EndScript(script);
                EndScriptAwake(script);
            }
            Component component = target as Component;
            if (component != null && component._gameObject != null)
            {
                component._gameObject._components.Remove(component);
            }
            ScriptableObject scriptable = target as ScriptableObject;
            if (scriptable != null)
            {
                Messages.Call(scriptable, "OnDisable");
                Messages.Call(scriptable, "OnDestroy");
                _scriptables.Remove(scriptable);
            }
            target._destroyed = true;
        }

        private static void DestroyGameObject(GameObject top)
        {
            List<GameObject> tree = Subtree(top);
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject._components.ToArray())
                {
                    MonoBehaviour script = component as MonoBehaviour;
                    if (script != null)
                    {
                        EndScript(script);
                    }
                }
            }
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject._components.ToArray())
                {
                    MonoBehaviour script = component as MonoBehaviour;
                    if (script != null)
                    {
                        EndScriptAwake(script);
                    }
                }
            }
            Transform parent = top._transform._parent;
            if (parent != null)
            {
                parent._children.Remove(top._transform);
            }
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject._components)
                {
                    component._destroyed = true;
                }
                gameObject._destroyed = true;
            }
        }

        private static void EndScript(MonoBehaviour script)
        {
            if (script._isEnabled)
            {
                script._isEnabled = false;
                Messages.Call(script, "OnDisable");
            }
            Coroutines.StopAll(script);
            Invocations.Cancel(script, null);
        }

        private static void EndScriptAwake(MonoBehaviour script)
        {
            if (script._awoken)
            {
                script._awoken = false;
                Messages.Call(script, "OnDestroy");
            }
        }

        #endregion
    }
}
