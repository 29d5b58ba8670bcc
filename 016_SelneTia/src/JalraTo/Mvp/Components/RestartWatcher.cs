/*
 * Restarts the application in place, both when the application model raises Restart and after the
 * app has spent long enough in the background. On resume it schedules a restart only if neither
 * the shop flow nor the Facebook flow is active and the time since the pause has reached the
 * model's reinit interval. A restart first waits for internet reachability and then stops the app
 * coroutine group. It unloads the lobby3d scene if it is loaded, resets cached assets, audio and
 * several models, and finally dispatches the RestartApp trigger. The sceneUnloaded and
 * reachability handlers unsubscribe themselves after one use.
 */
using System;
using SelneTia.JalraTo.Mvp.Views.Overlay;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Android;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using JackpotsModel = SelneTia.Framework.Mvp.Models.Jackpots.Impl.JackpotsModel;
using SelneTia.Framework.Mvp.Models.LevelUp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace SelneTia.JalraTo.Mvp.Components
{
    [RequireComponent(typeof(NetworkReachabilityComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    public class RestartWatcher : PresenterBehaviour
    {
        public static bool UseEditorDebugReinit = false;
        public static int EditorDebugReinitTime = 0;

        private GameModel GameModel => Locator.Get<GameModel>();

        private LevelUpModel LevelUpModel => Locator.Get<LevelUpModel>();

        private JackpotsModel JackpotsModel => Locator.Get<JackpotsModel>();

        // Restarts are asked for, and the flows kept, on the program's models, not the base's.
        private new SelneTia.JalraTo.Mvp.Models.Application.ICashmanApplicationModel ApplicationModel => Locator.Get<SelneTia.JalraTo.Mvp.Models.Application.ICashmanApplicationModel>();

        private new SelneTia.JalraTo.Mvp.Models.ApplicationFlowModel ApplicationFlowModel => Locator.Get<SelneTia.JalraTo.Mvp.Models.ApplicationFlowModel>();

        /// <summary>
        /// UTC time of the last pause, or of enabling if there has been no pause since; resume
        /// compares it against the reinit interval.
        /// </summary>
        private DateTime _backgroundTime;

        private NetworkReachabilityComponent _networkMonitor;

        private void Awake()
        {
            _networkMonitor = GetComponent<NetworkReachabilityComponent>();
        }

        private void OnEnable()
        {
            // Starting the clock here means a resume with no recorded pause measures from the
            // moment this component was enabled.
            _backgroundTime = DateTime.UtcNow;

            ApplicationModel.Restart += RestartApplication;
        }

        private void OnDisable()
        {
            ApplicationModel.Restart -= RestartApplication;
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                _backgroundTime = DateTime.UtcNow;
            }
            else
            {
                // Blocking flows are checked first, so the elapsed time matters only when no shop
                // or Facebook flow is active; the restart is scheduled on the model rather than
                // run directly.
                if (IsReadyToRestart() && PauseTriggeredRestart())
                {
                    ApplicationModel.ScheduleRestart();
                }
            }
        }

        private bool IsReadyToRestart()
        {
            if (ApplicationFlowModel.IsShopFlowEnabled.Value)
            {
                Log.Info(null, "Not ready to restart: ShopFlow");
                return false;
            }

            if (ApplicationFlowModel.IsFacebookFlowEnabled.Value)
            {
                Log.Info(null, "Not ready to restart: FacebookFlow");
                return false;
            }

            return true;
        }

        private void RestartApplication()
        {
            if (_networkMonitor.IsInternetReachable)
            {
                // Stops the AppGroup coroutines and passes UnloadAndReset as the callback, so
                // cleanup continues only after the scheduler finishes stopping them.
                CoroutineScheduler.Instance.StopAllCoroutineGroup(CoroutineScheduler.CoroutineGroupType.AppGroup, 5, true, UnloadAndReset);
            }
            else
            {
                // Without internet the restart is deferred: the handler retries on the next
                // reachability change whatever its value, and if the internet is still unreachable
                // it subscribes again.
                _networkMonitor.ReachabilityChanged += OnReachabilityChanged;
            }
        }

        private void UnloadAndReset()
        {
            // GetSceneByName gives an invalid scene when lobby3d is not loaded, and in that case
            // cleanup runs at once.
            if (SceneManager.GetSceneByName("lobby3d").IsValid())
            {
                // Subscribing before the unload ensures the event raised by this unload is caught.
                SceneManager.sceneUnloaded += SceneUnloaded;
                SceneManager.UnloadScene("lobby3d");
            }
            else
            {
                CleanUp();
            }
        }

        private void SceneUnloaded(Scene scene)
        {
            // Other scenes unloading meanwhile are ignored, and the handler stays subscribed until
            // lobby3d itself is unloaded.
            if (scene.name != "lobby3d")
            {
                return;
            }

            SceneManager.sceneUnloaded -= SceneUnloaded;
            CleanUp();
        }

        /// <summary>
        /// Audio, asset caches, models and flow flags are all reset before RestartApp is
        /// dispatched, so the restarted state machine starts from cleared state.
        /// </summary>
        private void CleanUp()
        {
            Locator.Get<AndroidModel>().Reset();
            Locator.Get<AudioManager>().KillAllSounds();

            AssetModel.ClearCache();
            BlurOverlayView.Clear();

            ErrorModel.Reset();
            LevelUpModel.Reset();
            JackpotsModel.Reset();

            ApplicationFlowModel.Reset();
            ApplicationModel.ResetScheduleRestart();

            Dispatch(StateMachineEvents.Triggers.RestartApp);
        }

        /// <summary>
        /// For example, ReinitInterval 300 with 320 seconds in the background gives true and 250
        /// seconds gives false; an interval of 0 or less turns off pause-triggered restarts.
        /// </summary>
        private bool PauseTriggeredRestart()
        {
            int reinitTime = ApplicationModel.ReinitInterval.Value;
            double seconds = (DateTime.UtcNow - _backgroundTime).TotalSeconds;
            return reinitTime > 0 && seconds >= reinitTime;
        }

        private void OnReachabilityChanged(bool isInternetReachable)
        {
            _networkMonitor.ReachabilityChanged -= OnReachabilityChanged;
            RestartApplication();
        }
    }
}
