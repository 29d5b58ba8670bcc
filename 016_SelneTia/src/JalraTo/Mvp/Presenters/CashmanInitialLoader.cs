/*
 * Runs the first boot step: it sets the asset bundle scheduler flags, starts the application and
 * chooses the next state from the outcome. A failed startup stores its exception. Once startup
 * settles, an HTTP failure opens the native dialog, with a version-required failure carrying its
 * versioning data. Other outcomes clear the legacy cache, load the initial bundles and move to the
 * preloader, passing the stored exception along. The stored exception is reset on state exit.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.VisualStateMachine;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.Framework.Mvp.Models.Errors;
using StateMachineEvents;
using System;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class CashmanInitialLoader : InitialLoader, IExitStateHandler
    {
        /// <summary>
        /// Bridges the Fail and Finally callbacks, and it is the value later passed to the
        /// preloader.
        /// </summary>
        private Exception _startupException;

        private CashmanApplicationModel CashmanApplicationModel { get { return Locator.Get<CashmanApplicationModel>(); } }

        protected override void InitializePreloader()
        {
            // The scheduler flags are set before startup begins.
            AssetModel.SchedulerSetFlag(
                AssetBundleScheduleFlags.Application,
                AssetBundleScheduleFlags.DownloadsPermitted,
                AssetBundleScheduleFlags.Error,
                AssetBundleScheduleFlags.NetworkLoss,
                AssetBundleScheduleFlags.WebOrSupportPage,
                AssetBundleScheduleFlags.OutOfSpace);

            // Fail only records the exception. Finally runs whether startup succeeded or failed,
            // so all branching happens in OnStartupFinally.
            ApplicationModel.Startup().Fail(OnStartupFail).Finally(OnStartupFinally);
        }

        private void OnStartupFail(Exception exception)
        {
            _startupException = exception;
        }

        private void OnStartupFinally()  
        {            
            if (_startupException.Is<HttpException>())
            {
                // This check sits inside the HTTP branch, so a version requirement is acted on
                // only when the exception also passes the HttpException test.
                if (_startupException.Is<VersionRequiredException>())
                {
                    VersionRequiredException exception = _startupException as VersionRequiredException;
                    Dispatch(Triggers.NativeDialogue, exception.Versioning);
                }
                else
                {
                    Dispatch(Triggers.NativeDialogue, Error.ApplicationStartConnectionError);
                }
            }
            else
            {
                CleanLegacyCache();
            }
        }
        
        private void CleanLegacyCache()
        {
            // Bundles load from Finally, so a failed cache cleanup does not stop the boot.
            CacheUtility.CleanLegacyCache().Finally(LoadBundles);
        }

        private void LoadBundles()
        { 
            AssetModel.LoadBundle(AssetBundleGroupDefinitions.InitialLoaderToLoad)  
            .Then((List<IAssetBundle> bundles) =>
            {
                TransitionToPreloader();
            })
            .Fail((Exception error) =>
            {
                // Any bundle load failure shows the generic asset error dialog instead of reaching
                // the preloader.
                Dispatch(Triggers.NativeDialogue, AssetError.GenericAssetError);
            });
        }

        private void TransitionToPreloader()
        {
            // Startup failures that were not HTTP failures reach the preloader only through this
            // payload.
            Dispatch(Triggers.ToPreloader, new ApplicationPreloaderPresenter.BootTransitionPayload(true, _startupException));
        }

        public void OnExitState()
        {
            // Cleared so that a later entry starts with no stale failure.
            _startupException = null;
        }
    }
}
