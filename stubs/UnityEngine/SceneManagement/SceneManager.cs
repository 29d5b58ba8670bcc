// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): loads the scenes the Player registered (UnityEngine.Core.Engine.AddScene) by build index or name, at the start of the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Core;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        private sealed class Registered
        {
            public string Name;
            public Action Build;
        }

        private sealed class PendingLoad
        {
            public int BuildIndex;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        private static readonly List<Registered> _registered = new List<Registered>();
        private static readonly List<SceneData> _loaded = new List<SceneData>();
        private static readonly List<PendingLoad> _pending = new List<PendingLoad>();
        private static SceneData _active;
        private static SceneData _loading;
        private static SceneData _dontDestroyOnLoad;

        public static event UnityAction<Scene> sceneUnloaded;

        #region Engine side

        internal static void Register(string name, Action build)
        {
            Registered scene = new Registered();
            scene.Name = name;
            scene.Build = build;
            _registered.Add(scene);
        }

        internal static SceneData DontDestroyOnLoadScene
        {
            get
            {
                if (_dontDestroyOnLoad == null)
                {
                    _dontDestroyOnLoad = new SceneData();
                    _dontDestroyOnLoad.Name = "DontDestroyOnLoad";
                    _dontDestroyOnLoad.BuildIndex = -1;
                    _dontDestroyOnLoad.IsLoaded = true;
                }
                return _dontDestroyOnLoad;
            }
        }

        // The scene being built, else the active one; before any load, an untitled scene.
        internal static SceneData SceneForNewObjects()
        {
            if (_loading != null)
            {
                return _loading;
            }
            if (_active == null)
            {
                _active = new SceneData();
                _active.Name = string.Empty;
                _active.BuildIndex = -1;
                _active.IsLoaded = true;
                _loaded.Add(_active);
            }
            return _active;
        }

        internal static void Reset()
        {
            _registered.Clear();
            _loaded.Clear();
            _pending.Clear();
            _active = null;
            _loading = null;
            _dontDestroyOnLoad = null;
            sceneUnloaded = null;
        }

        // Called by the frame loop: builds the scenes asked for since the last frame.
        internal static void ProcessLoads()
        {
            foreach (PendingLoad load in _pending.ToArray())
            {
                _pending.Remove(load);
                Registered registered = _registered[load.BuildIndex];
                if (load.Mode == LoadSceneMode.Single)
                {
                    foreach (SceneData loaded in _loaded.ToArray())
                    {
                        Unload(loaded);
                    }
                }
                SceneData scene = new SceneData();
                scene.Name = registered.Name;
                scene.BuildIndex = load.BuildIndex;
                scene.IsLoaded = true;
                _loaded.Add(scene);
                if (load.Mode == LoadSceneMode.Single || _active == null)
                {
                    _active = scene;
                }
                _loading = scene;
                try
                {
                    Engine.Build(registered.Build);
                }
                finally
                {
                    _loading = null;
                }
                Time.LevelLoaded();
                load.Operation.Complete();
            }
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject root in new List<GameObject>(Engine.Roots(scene)))
            {
                Engine.DestroyNow(root);
            }
            scene.IsLoaded = false;
            _loaded.Remove(scene);
            if (_active == scene)
            {
                _active = _loaded.Count > 0 ? _loaded[0] : null;
            }
            UnityAction<Scene> handler = sceneUnloaded;
            if (handler != null)
            {
                handler(new Scene(scene));
            }
        }

        private static int BuildIndexOf(string sceneName)
        {
            if (sceneName == null)
            {
                return -1;
            }
            string shortName = System.IO.Path.GetFileNameWithoutExtension(sceneName);
            for (int i = 0; i < _registered.Count; i++)
            {
                if (_registered[i].Name == sceneName || _registered[i].Name == shortName)
                {
                    return i;
                }
            }
            return -1;
        }

        private static SceneData Loaded(string sceneName)
        {
            foreach (SceneData scene in _loaded)
            {
                if (scene.Name == sceneName || scene.Name == System.IO.Path.GetFileNameWithoutExtension(sceneName))
                {
                    return scene;
                }
            }
            return null;
        }

        #endregion

        public static Scene GetSceneAt(int index)
        {
            return new Scene(_loaded[index]);
        }

        // An invalid scene when none of that name is loaded.
        public static Scene GetSceneByName(string name)
        {
            return new Scene(Loaded(name));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int buildIndex = BuildIndexOf(sceneName);
            if (buildIndex < 0)
            {
                Debug.LogError(string.Format("Scene '{0}' couldn't be loaded because it has not been added to the build settings.", sceneName));
                return null;
            }
            return LoadSceneAsync(buildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= _registered.Count)
            {
                Debug.LogError(string.Format("Scene with build index {0} couldn't be loaded because it has not been added to the build settings.", sceneBuildIndex));
                return null;
            }
            PendingLoad load = new PendingLoad();
            load.BuildIndex = sceneBuildIndex;
            load.Mode = mode;
            load.Operation = new AsyncOperation();
            _pending.Add(load);
            return load.Operation;
        }

        public static bool UnloadScene(string sceneName)
        {
            SceneData scene = Loaded(sceneName);
            if (scene == null)
            {
                return false;
            }
            Unload(scene);
            return true;
        }

        public static bool UnloadScene(Scene scene)
        {
            if (scene._data == null || !scene._data.IsLoaded)
            {
                return false;
            }
            Unload(scene._data);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneData scene = Loaded(sceneName);
            if (scene == null)
            {
                return null;
            }
            // The scene is gone and the operation complete before this returns, where Unity
            // unloads over later frames.
            AsyncOperation operation = new AsyncOperation();
            Unload(scene);
            operation.Complete();
            return operation;
        }
    }
}
