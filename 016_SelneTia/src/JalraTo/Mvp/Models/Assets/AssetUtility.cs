/*
 * Static helpers that build scene GameObjects for connections and states, map the running platform
 * to an asset bundle folder name, and lazily load shared settings. A GameObject is built in one of
 * two ways: a fresh object gets a component added from a type name, or a prefab is instantiated
 * after loading it through the asset model. The asset model comes from the first ModelLocator
 * found in the scene, and that locator is kept in a static field. LoadPrefabsForState runs in
 * stages: it loads the state container asset, then adds a presenter component or loads the listed
 * prefabs beneath it. Its promise is resolved with the container only after the container has been
 * parented.
 */
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.SerializedObject;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.StateMachine.Impl;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using AssetBundleConfigInfo = SelneTia.JalraTo.Mvp.Models.Assets.Bundle.AssetBundleConfigInfo;
using PresenterBehaviour = SelneTia.JalraTo.Mvp.Presenters.PresenterBehaviour;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public static class AssetUtility
    {
        /// <summary>
        /// Under Unity's equality a destroyed locator compares equal to null, so the AssetModel
        /// getter searches the scene for it again.
        /// </summary>
        private static ModelLocator modelLocator;
        private static IAssetModel assetModel;
        /// <summary>
        /// Names the object after the last dot-separated segment, so "A.B.Foo" gives "Foo". Any
        /// exception from resolving or adding the component is logged, and the object is still
        /// returned without that component.
        /// </summary>
        public static GameObject CreateContainerForScript(string scriptFullName)
        {
            string[] subStrings = scriptFullName.Split('.');
            string scriptName = subStrings[subStrings.Length - 1];
            GameObject gameObject = new GameObject(scriptName);

            try
            {
                Type scriptType = Type.GetType(scriptFullName);
                Component component = gameObject.AddComponent(scriptType);
            }
            catch (Exception exception)
            {
                Log.Error(nameof(AssetUtility), exception.Message);
            }

            return gameObject;
        }

        public static GameObject CreateContainerForPrefabs(string[] paths)
        {
            GameObject gameObject = null;
            return gameObject;
        }

        /// <summary>
        /// A script name takes precedence over a prefab path. When both are empty, only an error is
        /// logged and null is returned.
        /// </summary>
        public static GameObject LoadPrefabForConnection(EventConnectionModel connectionModel, Transform parent)
        {
            GameObject connectionOject = null;
            if (!string.IsNullOrEmpty(connectionModel.ScriptFullName)) // load game object with script (load asset with script)
            {
                connectionOject = CreateContainerForScript(connectionModel.ScriptFullName);
                connectionOject.transform.SetParent(parent, false);
            }
            else if (!string.IsNullOrEmpty(connectionModel.PrefabPath)) // load game object from prefab
            {
                // The object is assigned inside the Then callback. The caller therefore receives
                // it only if that callback ran before this method returned; otherwise the returned
                // value is still null.
                AssetModel.LoadAsset<Object>(connectionModel.PrefabPath, false, true, null).Then(asset =>
                {
                    connectionOject = Instantiator.Instantiate(asset) as GameObject;
                    connectionOject.transform.SetParent(parent, false);
                }).Fail(error => Log.Error(nameof(AssetUtility), error.Message));
            }
            else
            {
                Log.Error(nameof(AssetUtility), $"Script or prefab missing in connection {connectionModel.Name}");
            }

            return connectionOject;
        }

        /// <summary>
        /// Fails at once when UserDataType is null, before any asset is loaded. Otherwise the
        /// returned promise is resolved or failed later by the load callbacks.
        /// </summary>
        public static IPromise<GameObject> LoadPrefabsForState(BaseState state, Transform parent)
        {
            Promise<GameObject> promise = new Promise<GameObject>();

            // verify
            if (state.UserDataType == null)
            {
                promise.ReportFail(new Exception("Null UserDataType"));
                return promise;
            }

            // A failure to load the container asset is logged and passed on to the caller's
            // promise.
            AssetModel.LoadAsset<Object>(AppSettings.StateAssetContainer, false, false, null).Then(stateAsset =>
            {
                InstantiateStateContainer(promise, state, stateAsset, parent);
            }).Fail(error =>
            {
                Log.Error(typeof(AssetUtility).ToString(), error.Message);
                promise.ReportFail(error);
            });

            return promise;
        }

        /// <summary>
        /// The instance is named after the state. When UserDataType is List&lt;string&gt;, UserData
        /// is read as a list of prefab paths. For any other type, that type is added to the
        /// container as a component.
        /// </summary>
        private static void InstantiateStateContainer(Promise<GameObject> promise, BaseState state, Object stateAsset, Transform parent)
        {
            GameObject stateObject = Instantiator.Instantiate(stateAsset as GameObject);
            stateObject.name = state.Name;
            var stateObjectTransform = stateObject.GetComponent<Transform>();

            if (state.UserDataType == typeof(List<string>))
            {
                List<string> prefabsPath = (state.UserData as List<string>);
                IPromise<List<GameObject>> gameObjectsDispensed = AssetModel.LoadAsset<GameObject>(prefabsPath);
                // Load failures go straight to the caller's promise. In that case the container
                // has already been instantiated but is never parented.
                gameObjectsDispensed.Then(assets => { InstantiateStateAssets(promise, assets, stateObjectTransform, parent); }).Fail(promise.ReportFail);
            }
            else
            {
                var presenterBehaviour = stateObject.AddComponent(state.UserDataType) as PresenterBehaviour;
                // Parenting happens after the component is added, so the dispatched object is
                // already in place under the parent.
                stateObjectTransform.SetParent(parent, false);
                promise.Dispatch(stateObject);
            }
        }

        /// <summary>
        /// Each loaded prefab is instantiated as a child of the container with worldPositionStays
        /// false. The container is then moved under the parent, and the promise is resolved last.
        /// </summary>
        private static void InstantiateStateAssets(Promise<GameObject> promise, List<GameObject> assets, Transform stateObjectTransform, Transform parent)
        {
            foreach (GameObject asset in assets)
            {
                GameObject assetInstance = Instantiator.Instantiate(asset, stateObjectTransform, false);
            }

            stateObjectTransform.SetParent(parent, false);
            promise.Dispatch(stateObjectTransform.gameObject);
        }

        /// <summary>
        /// The path is relative to a Resources folder. The result is cast with "as", so a loaded
        /// resource that is not a GameObject yields null.
        /// </summary>
        public static GameObject LoadPrefab(string resourceRelativePath)
        {
            GameObject gameObject;
            Object resource = Resources.Load(resourceRelativePath);
            gameObject = Instantiator.Instantiate(resource) as GameObject;
            return gameObject;
        }


        /// <summary>
        /// Folder names that AssetBundleConfigInfo combines into bundle paths and URLs.
        /// </summary>
        const string AndroidPlatformName = "Android";
        const string iOSPlatformName = "iOS";
        const string WebGLPlatformName = "WebGL";
        const string WebPlayerPlatformName = "WebPlayer";
        const string WindowsPlatformName = "Windows";
        const string OSXPlatformName = "OSX";

        /// <summary>
        /// The result depends only on UnityEngine.Application.platform.
        /// </summary>
        public static string GetPlatformName(AssetBundleConfigInfo configInfo)
        {
            return GetPlatformForAssetBundles(UnityEngine.Application.platform);
        }

        /// <summary>
        /// The Windows editor and player share one name, and so do the OSX editor and player. Any
        /// other platform, such as RuntimePlatform.LinuxPlayer, falls through to null.
        /// </summary>
        private static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return AndroidPlatformName;
                case RuntimePlatform.IPhonePlayer:
                    return iOSPlatformName;
                case RuntimePlatform.WebGLPlayer:
                    return WebGLPlatformName;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return WindowsPlatformName;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return OSXPlatformName;
            }

            return null;
        }

        /// <summary>
        /// Resolved on every access through the cached locator. Only the locator itself is cached.
        /// </summary>
        private static IAssetModel AssetModel
        {
            get
            {
                if (modelLocator == null)
                {
                    modelLocator = UnityEngine.Object.FindObjectOfType<ModelLocator>();
                }
                return modelLocator.Get<IAssetModel>();
            }
        }

        private static Action<Exception> adm;
        private static ApplicationSettings _appSettings;
        /// <summary>
        /// Loaded from Resources on first access and reused after that.
        /// </summary>
        private static ApplicationSettings AppSettings
        {
            get
            {
                if (_appSettings == null)
                    _appSettings = ApplicationSettings.LoadFromResources();

                return _appSettings;
            }
        }

        private static TagSettings _tagSettings;
        /// <summary>
        /// Loaded from Resources on first access and reused after that, in the same way as
        /// AppSettings.
        /// </summary>
        public static TagSettings TagSettings
        {
            get
            {
                if (_tagSettings == null)
                    _tagSettings = TagSettings.LoadFromResources();

                return _tagSettings;
            }
        }
    }
}
