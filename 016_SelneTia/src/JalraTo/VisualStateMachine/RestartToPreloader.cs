/*
 * Sends the app back to the initial loader after releasing loaded state. It stops bundle
 * downloads, clears the download-tile analytics and all assets, then unloads unused assets. It
 * dispatches the initial-loader trigger only once that unload's promise resolves.
 */
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine
{
    public class RestartToPreloader : PresenterBehaviour, IEnterStateHandler
    {
        public void OnEnterState()
        {
          UnityEngine.Debug.Log("@@@ RestartToPreloader OnEnterState");
          AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);
          // Clean of variables
          AnalyticsModel.DownloadTilesAnalytics.Clear();
          AssetModel.ClearAllAssets();
          // The trigger waits for the unload to finish, so the loader starts with assets already
          // released.
          AssetModel.UnloadUnusedAssets(true).Then(()=> {
              Dispatch(StateMachineEvents.Triggers.ToInitialLoader);
            });
        }
    }
}
