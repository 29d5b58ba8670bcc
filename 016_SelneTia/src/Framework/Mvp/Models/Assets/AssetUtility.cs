/*
 * Builds GameObjects for state-machine states and event connections. It loads prefabs through the
 * scene's AssetModel and reads settings assets, and it maps the runtime platform to an
 * asset-bundle folder name. The AssetModel and both settings objects are looked up on first access
 * and then reused. State loading chains promises: the container prefab from ApplicationSettings
 * loads first, then either the listed presenter prefabs or a component added by type.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Mvp.Models.Assets.Info;
using SelneTia.Framework.Mvp.Models.Assets.Mapper;
using SelneTia.Framework.SerializedObject;
using SelneTia.Framework.StateMachine.Impl;
using SelneTia.Framework.Utilities;

using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets
{
    public static class AssetUtility
    {
        private const String AndroidPlatformName = "Android";
        private const String iOSPlatformName = "iOS";
        private const String WebGLPlatformName = "WebGL";
        private const String WebPlayerPlatformName = "WebPlayer";
        private const String WindowsPlatformName = "Windows";
        private const String OSXPlatformName = "OSX";

        /// <summary>
        /// Found with FindObjectOfType on first access. If no AssetModel exists, or it has been
        /// destroyed, the field compares equal to null and the search repeats on the next access.
        /// </summary>
        private static AssetModel _assetModel;
        private static AssetModel AssetModel
        {
            get
            {
                if (_assetModel == null)
                {
                    _assetModel = GameObject.FindObjectOfType<AssetModel>();
                }
                return _assetModel;
            }
        }

        private static ApplicationSettings _appSettings;
        private static ApplicationSettings AppSettings
        {
            get
            {
                if (_appSettings == null)
                {
                    _appSettings = ApplicationSettings.LoadFromResources();
                }
                return _appSettings;
            }
        }

        private static TagSettings _tagSettings;
        public static TagSettings TagSettings
        {
            get
            {
                if (_tagSettings == null)
                {
                    _tagSettings = TagSettings.LoadFromResources();
                }
                return _tagSettings;
            }
        }

        /// <summary>
        /// Names the object after the last dot-separated part, so "Game.UI.MenuPresenter" gives
        /// "MenuPresenter". Any exception from resolving or adding the type is logged, and the
        /// object is still returned.
        /// </summary>
        public static GameObject CreateContainerForScript(String scriptFullName)
        {
            GameObject script = null;

            var components = scriptFullName.Split('.');

            script = new GameObject(components[components.Length - 1]);

            try
            {
                Type loadedType = Type.GetType(scriptFullName);

                script.AddComponent(loadedType);
            }
            catch (Exception ex)
            {
                Log.Error("AssetUtility", ex.Message);
            }

            return script;
        }

        public static GameObject CreateContainerForPrefabs(String[] paths)
        {
            return null;
        }

        /// <summary>
        /// A script name wins over a prefab path. The prefab is loaded in synchronous mode with
        /// caching, and it is instantiated and parented inside the Then callback.
        /// </summary>
        public static GameObject LoadPrefabForConnection(EventConnectionModel connectionModel, Transform parent)
        {
            GameObject connectionOject = null;

            if (!String.IsNullOrEmpty(connectionModel.ScriptFullName))
            {
                connectionOject = CreateContainerForScript(connectionModel.ScriptFullName);
                connectionOject.transform.SetParent(parent, false);
            }
            else if (!String.IsNullOrEmpty(connectionModel.PrefabPath))
            {

                AssetModel.LoadAsset<UnityEngine.Object>(connectionModel.PrefabPath, false, true).Then((asset) =>
                {
                    connectionOject = GameObject.Instantiate(asset) as GameObject;
                    connectionOject.transform.SetParent(parent, false);
                }).Fail((error) =>
                {
                    Log.Error("AssetUtility", error.Message);
                });


            }
            else
            {
                Log.Error("AssetUtility", String.Format("Script or prefab missing in connection {0}", connectionModel.Name));
            }

            return connectionOject;
        }

        /// <summary>
        /// The returned promise resolves with a container named after the state and parented under
        /// parent. It fails right away if UserDataType is null, and it passes on any load failure.
        /// </summary>
        public static IPromise<GameObject> LoadPrefabsForState(BaseState state, Transform parent)
        {
            var promise = new Promise<GameObject>();

            if (state.UserDataType == null)
            {
                promise.ReportFail(new Exception("Null UserDataType"));
                return promise;

            }

            GameObject stateObject = null;

            AssetModel.LoadAsset<UnityEngine.Object>(AppSettings.StateAssetContainer, false).Then((stateAsset) =>
                {
                    stateObject = GameObject.Instantiate(stateAsset) as GameObject;
                    stateObject.name = state.Name;
                    PresenterBehaviour presenterBehaviour = null;
                    // This is an exact type match, so only List<string> user data is treated as a
                    // list of prefab urls.
                    if (state.UserDataType == typeof(List<string>))
                    {
                        List<string> urls = state.UserData as List<string>;

                        string[] convertedArray = urls.ToArray();

                        AssetModel.LoadAsset<UnityEngine.Object>(convertedArray, false).Then((assets) =>
                            {
                                foreach (var asset in assets)
                                {
                                    GameObject presenterObject = GameObject.Instantiate(asset) as GameObject;
                                    presenterObject.transform.SetParent(stateObject.transform, false);
                                }
								// The container is parented only after every presenter prefab has
								// been instantiated under it.
								stateObject.transform.SetParent(parent, false);

                                promise.Dispatch(stateObject);
                            }).Fail((error) =>
                            {
                                promise.ReportFail(error);
                            });
                    }
                    else
                    {
                        // For any other user data type, a component of that type is added to the
                        // container directly.
                        presenterBehaviour = stateObject.AddComponent(state.UserDataType) as PresenterBehaviour;
						stateObject.transform.SetParent(parent, false);
                        promise.Dispatch(stateObject);
                    }

                }).Fail((error) =>
                {
                    Log.Error(typeof(AssetUtility).ToString(), error.Message);
                    promise.ReportFail(error);
                });

            return promise;
        }

        /// <summary>
        /// Loads from Resources directly rather than through AssetModel, so neither the cache nor
        /// bundles are involved.
        /// </summary>
        public static GameObject LoadPrefab(String resourceRelativePath)
        {
            GameObject prefab;
            var asset = Resources.Load(resourceRelativePath);
            prefab = GameObject.Instantiate(asset) as GameObject;
            return prefab;
        }

        public static String GetPlatformName()
        {
            return GetPlatformForAssetBundles(UnityEngine.Application.platform);
        }

        /// <summary>
        /// Both web player platforms map to the same name. Any platform not listed, such as the
        /// editor, returns null.
        /// </summary>
        private static String GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return AndroidPlatformName;
                case RuntimePlatform.IPhonePlayer:
                    return iOSPlatformName;
                case RuntimePlatform.WebGLPlayer:
                    return WebGLPlatformName;
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    return WebPlayerPlatformName;
                case RuntimePlatform.WindowsPlayer:
                    return WindowsPlatformName;
                case RuntimePlatform.OSXPlayer:
                    return OSXPlatformName;
                default:
                    break;
            }

            return null;
        }
    }
}
