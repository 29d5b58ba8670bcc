/*
 * Drives the preloader state. On entry it unloads a loaded game scene, reports full progress for a
 * lobby load, and starts a startup sequence that runs once the screen is set to landscape. The
 * sequence is a PromiseChain of steps, each returning a fresh Promise that it resolves with
 * Dispatch or fails with ReportFail: application startup, Facebook initialisation and sign-in,
 * lobby bundles, provider and game assets, then jackpots. It ends in OnLoadingComplete, which
 * routes to the lobby or to social login. Failing steps post Errors whose callbacks rerun Startup
 * or restart the application, and a flag limits lobby download analytics to one start and one end
 * event.
 */
namespace SelneTia.Framework.Mvp.Presenters
{
    using System;
    using System.Collections.Generic;
    using JalraTo.Mvp.Models;
    using JalraTo.Mvp.Presenters;
    using JalraTo.Utilities.CoroutineScheduler;
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Infrastructure.Facebook;
    using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
    using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
    using Framework.StateMachine;
    using Models;
    using Models.Assets.Bundle;
    using Models.Facebook;
    using Models.Gdk.Errors;
    using Models.Gdk.Exceptions;
    using Models.Games;
    using Models.Jackpots;
    using Models.Messages;
    using Models.User;
    using UnityEngine;
    // The presenter's base (JalraTo's PreloaderPresenter) throws Models.Errors errors, and the
    // bundles its asset model loads are JalraTo's.
    using Error = Models.Errors.Error;
    using AssetError = Models.Errors.AssetError;
    using IAssetBundle = JalraTo.Mvp.Models.Assets.Bundle.IAssetBundle;

    public partial class ApplicationPreloaderPresenter : PreloaderPresenter, IEnterStateHandler
    {        
        /// <summary>
        /// Every lobby bundle is requested by DownloadLobbyAssets in a single LoadBundle call, and
        /// the progress of that call drives the preloader bar.
        /// </summary>
        protected static readonly string[] BundleNames = 
        { 
            "audio", 
            "ui", 
            "ui_texture", 
            "game", 
            "game_gdk", 
            "gametiles", 
            "gametiles_texture", 
            "lobby3d", 
            "lobbyassets"
        };

        /// <summary>
        /// Set true inside each Startup run and passed to ApplicationModel.Startup.
        /// </summary>
        protected bool _firstRun;

        /// <summary>
        /// The current startup chain, kept so OnDestroy can stop it.
        /// </summary>
        private PromiseChain _chain;

        protected int _gamesToDownloadIndex;

        /// <summary>
        /// True from the first logged download start until the matching completed or failed log.
        /// </summary>
        protected bool _isDownloadingBundles;

        protected FacebookModel FacebookModel
        {
            get { return Locator.Get<FacebookModel>(); }
        }

        protected CashmanGdkAssetsModel GdkAssetModel
        {
            get { return Locator.Get<CashmanGdkAssetsModel>(); }
        }

        protected GameModel GameModel
        {
            get { return Locator.Get<GameModel>(); }
        }

        protected UserModel UserModel
        {
            get { return Locator.Get<UserModel>(); }
        }

        protected WalletModel WalletModel
        {
            get { return Locator.Get<WalletModel>(); }
        }

        protected Models.Jackpots.Impl.IJackpotsModel JackpotsModel
        {
            get { return Locator.Get<Models.Jackpots.Impl.IJackpotsModel>(); }
        }

        /// <summary>
        /// Any loaded game scene is unloaded before the startup sequence begins.
        /// </summary>
        public void OnEnterState()
        {
            if (this.AssetModel.IsLevelLoaded("game/GameScene"))
            {
                AssetModel.UnloadLevel("game/GameScene");
            }

            this.Startup();
            this.InitializePreloader();
        }

        private void Awake()
        {
            // Registers a dependency between the app and lobby coroutine groups once, when the
            // component wakes.
            CoroutineScheduler.Instance.AddDependency(CoroutineScheduler.CoroutineGroupType.AppGroup, CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Base cleanup runs first; after that, a chain that is still executing is stopped.
            if (_chain != null && _chain.IsExecuting)
            {
                _chain.StopExecution();
            }
        }

        public override void InitializePreloader()
        {
            this.ReportDownloadProgress(1f);
            this.ReportLoadingType(LoadType.Lobby);
        }

        /// <summary>
        /// Virtual: ApplicationPreloaderPresenterFromGame swaps in a shorter chain. Each call
        /// builds a new PromiseChain inside the orientation callback and replaces _chain. Steps are
        /// passed as method groups, so each step creates its promise only when the chain invokes
        /// it.
        /// </summary>
        public virtual void Startup()
        {
            this.StartCoroutine(this.ChangeOrientation(
                ScreenOrientation.Landscape,
                () =>
                    {
                        this._firstRun = true;
                        Log.Info(this, "Attempting Startup");

                        _chain = new PromiseChain();

                        _chain
                            .Next(StartApplication)
                            .Next(StartFacebook)
                            .Next(SignInToFacebook)
                            .Next(DownloadLobbyAssets)
                            .Next(DownloadProviderAssets)
                            .Next(DownloadGameAssets)
                            .Next(LoadJackpots)
                            .Then(Lambda(this.OnLoadingComplete));
                    }));
        }

        /// <summary>
        /// A successful startup still fails this step when the account is blocked: the blocked-user
        /// state is dispatched and the outcome fails with a plain Exception. On failure,
        /// HasNewVersion chooses the forced-update state over the generic handler. Either way the
        /// outcome fails with the original error.
        /// </summary>
        protected virtual IPromise StartApplication()
        {
            IPromise outcome = new Promise();
            this.ApplicationModel
                .Startup(this._firstRun)
                .Then(Lambda(() =>
                    {
                        if (this.UserModel.AccountStatus.Blocked)
                        {
                            Log.Info(this, "User Blocked");
                            this.ShowBlockedUserMessage();
                            outcome.ReportFail(new Exception("User Blocked"));
                        }
                        else
                        {
                            outcome.Dispatch();
                        }
                    }))
                .Fail(Lambda<Exception>(
                error =>
                {
                    if (this.ApplicationModel.HasNewVersion)
                    {
                        Log.Info(this, "New Version Available");
                        this.ShowForcedUpdateMessage();
                    }
                    else
                    {
                        this.StartApplicationExceptionHandler(error);
                    }
                    outcome.ReportFail(error);
                }));
                        
            return outcome;
        }

        /// <summary>
        /// Jackpot failures share the startup error handling, so an HttpException here shows the
        /// connection error with a RestartApplication callback.
        /// </summary>
        protected virtual IPromise LoadJackpots()
        {
            IPromise outcome = new Promise();

            this.JackpotsModel
                .InitializeJackpots()
                .Then(Lambda(() =>
                {
                    Log.Info(this, "Jackpots initialized");
                    outcome.Dispatch();
                }))
                .Fail(Lambda<Exception>(
                error =>
                {
                    Log.Warn(this, "Startup Jackpots error: " + error.Message);
                    this.StartApplicationExceptionHandler(error);
                    outcome.ReportFail(error);
                }));

            return outcome;
        }

        /// <summary>
        /// Resolves at once when Facebook is already initialised; otherwise it waits on the model's
        /// Initialized promise. A failure there logs out and raises a Facebook error through
        /// HandleFacebookException.
        /// </summary>
        protected virtual IPromise StartFacebook()
        {
            IPromise outcome = new Promise();

            Log.Info(this, "StartFacebook");

            if (this.FacebookModel.IsInitialized)
            {
                Log.Info(this, "Facebook was initialized");
                outcome.Dispatch();
            }
            else
            {
                this.FacebookModel.Initialized.Then(Lambda(() =>
                    {
                        Log.Info(this, "Facebook is initialized");
                        outcome.Dispatch();
                    })).Fail(Lambda<Exception>(
                    error =>
                    {
                        this.HandleFacebookException(error);
                        outcome.ReportFail(error);
                    }));
            }
            
            return outcome;
        }

        /// <summary>
        /// Only a user already marked as signed in goes through AutomaticSignIn. Any other user
        /// resolves the step at once and stays signed out, so OnLoadingComplete later sends them to
        /// social login unless a CRM allocated item is pending. After sign-in, the blocked-account
        /// check from StartApplication is repeated with the same result.
        /// </summary>
        protected virtual IPromise SignInToFacebook()
        {
            IPromise outcome = new Promise();

            Log.Info(this, "SignInToFacebook");

            if (this.FacebookModel.IsSignedIn)
            {
                this.FacebookModel
                    .AutomaticSignIn()
                    .Then(Lambda(() =>
                        {
                            Log.Info(this, "Facebook succesfully signed in");
                            if (this.UserModel.AccountStatus.Blocked)
                            {
                                Log.Info(this, "User Blocked");
                                this.ShowBlockedUserMessage();
                                outcome.ReportFail(new Exception("User Blocked"));
                            }
                            else
                            {
                                outcome.Dispatch();
                            }
                        }))
                    .Fail(Lambda<Exception>(
                        error =>
                            {
                                Log.Info(this, "Facebook failed to sign in" + error.Message);
                                this.HandleFacebookException(error);
                                outcome.ReportFail(error);
                            }));
            }
            else
            {
                outcome.Dispatch();
            }
            
            return outcome;
        }

        protected virtual IPromise DownloadLobbyAssets()
        {
            IPromise outcome = new Promise();

            // The load type is set again before this download starts.
            this.ReportLoadingType(LoadType.Lobby);
            
            this
                .AssetModel
                .LoadBundle(BundleNames)
                .Then(Lambda<List<IAssetBundle>>(bundles =>
                {
                    this.LogLobbyDownloadCompleted();
                    outcome.Dispatch();
                }))
                .Fail(Lambda<Exception>(
                error =>
                {
                    // The user-facing error is raised before the failure analytics are logged.
                    this.DownloadAssetsExceptionHandler(error);
                    this.LogLobbyDownloadFailed();
                    outcome.ReportFail(error);
                }))
                .Progress(Lambda<float>(progress =>
                    {
                        // Each progress value goes to the preloader display, the analytics start
                        // check and this step's own promise.
                        this.ReportDownloadProgress(progress);
                        this.LogLobbyDownloadProgress(progress);

                        outcome.ReportProgress(progress);
                    }));

            return outcome;
        }

        /// <summary>
        /// Returns the GDK model's promise directly, with no wrapping, logging or error handling.
        /// </summary>
        protected IPromise DownloadCommonAssets()
        {
            return this.GdkAssetModel.LoadCommonProviderAsset();
        }

        protected virtual void OnLoadingComplete()
        {
            // The CRM check runs only for a user who is not signed in. Example: signed out with a
            // pending CRM whose target is an ICrmAllocatedItemTarget goes to the lobby; signed out
            // with no pending CRM goes to social login.
            if (this.FacebookModel.IsSignedIn || HandlePendingCrm())
            {
                this.ContinueToLobby();
            }
            else
            {
                this.ContinueToSocialLogin();
            }
        }

        private bool HandlePendingCrm()
        {
            CrmModel crmModel = Locator.Get<CrmModel>();
            return crmModel.HasPendingCrm && crmModel.GetCurrentCrmTarget() is ICrmAllocatedItemTarget;
        }

        /// <summary>
        /// An HttpException maps to the connection error, and a VersionRequiredException raises
        /// nothing here. Any other exception gets the generic start error. Both raised errors carry
        /// a RestartApplication callback.
        /// </summary>
        private void StartApplicationExceptionHandler(Exception error)
        {
            if (error is HttpException)
            {
                this.ThrowError(Error.ApplicationStartConnectionError.WithCallBack(() => this.ApplicationModel.RestartApplication()));
            }
            else if (!(error is VersionRequiredException))
            {
                this.ThrowError(Error.ApplicationStart.WithCallBack(() => this.ApplicationModel.RestartApplication()));
            }
        }

        /// <summary>
        /// Only an AssetException with CorruptedZip or DeviceStorageFull gets a specific error.
        /// Unknown, any other code and every non-asset exception leave error null and fall to the
        /// generic asset error. All three carry RestartDownload as their callback.
        /// </summary>
        protected void DownloadAssetsExceptionHandler(Exception ex)
        {
            Error error = null;

            Log.Warn(this, "Failed to download assets: {0}", ex.Message);

            AssetException assetException = ex as AssetException;
            if (assetException != null)
            {
                switch (assetException.Error)
                {
                    case GameAssetError.CorruptedZip:
                        error = AssetError.CorruptedZip.WithCallBack(this.RestartDownload);
                        break;
                    case GameAssetError.DeviceStorageFull:
                        error = AssetError.DeviceStorageFull.WithCallBack(this.RestartDownload);
                        break;
                    case GameAssetError.Unknown:
                    default:
                        Log.Warn(this, "Unknown Exception: " + ex.ToString());
                        break;
                }
            }

            // Set default download error
            if (error != null)
            {
                this.ThrowError(error);
            }
            else
            {
                this.ThrowError(AssetError.GenericAssetError.WithCallBack(this.RestartDownload));
            }
        }

        protected void HandleFacebookException(Exception exception)
        {
            // Every path logs out of Facebook first, before the error is chosen.
            this.FacebookModel.LogOut();
            
            Log.Info(this, "Facebook failed to sign in: " + exception.ToString());

            if (exception is FacebookException)
            {
                FacebookException faceBookException = exception as FacebookException;
                Log.Info(this, "Facebook Exception: " + faceBookException.ToString());

                // PasswordChanged is checked before the OAuth API error, so an exception carrying
                // both gets the password-changed error.
                if (faceBookException.AuthError == FacebookException.FacebookAuthError.PasswordChanged)
                {
                    Log.Info(this, "Password was changed - re-login required");
                    this.ThrowError(Error.FacebookPasswordChanged.WithCallBack(this.RestartDownload));
                }
                else if (faceBookException.ApiError == FacebookException.FacebookApiError.OAuthError)
                {
                    Log.Info(this, "Application deleted from Facebook account");
                    this.ThrowError(Error.FacebookAppDeauthorized.WithCallBack(this.RestartDownload));
                }
                else
                {
                    Log.Info(this, "Unknown Facebook exception: " + exception.Message);
                    this.ThrowError(Error.FacebookLogin.WithCallBack(this.RestartDownload));
                }
            }
            else if (exception is AtlasException)
            {
                // this helps in a case when merging the game fails we don't try to login into zone
                Log.Info(this, "Unknown atlas exception (facebook failed to merge?): " + exception.Message);
                this.ThrowError(Error.FacebookMerge.WithCallBack(this.RestartDownload));
            }
            else
            {
                Log.Info(this, "Unknown exception thrown while trying to login to Facebook: " + exception.Message);
                // This is the only branch here whose callback restarts the application instead of
                // rerunning Startup.
                this.ThrowError(Error.GenericError.WithCallBack(this.ApplicationModel.RestartApplication));
            }
        }

        /// <summary>
        /// Reruns the whole Startup chain, including application startup and the Facebook steps,
        /// not only the downloads.
        /// </summary>
        protected virtual void RestartDownload()
        {
            this.Startup();
        }

        /// <summary>
        /// These four methods are virtual so subclasses can reroute them;
        /// ApplicationPreloaderPresenterFromGame sends social login to the lobby instead.
        /// </summary>
        protected virtual void ShowBlockedUserMessage()
        {
            this.Dispatch(StateMachineEvents.Triggers.ToUserBlocked);
        }

        protected virtual void ShowForcedUpdateMessage()
        {
            this.Dispatch(StateMachineEvents.Triggers.ToForcedUpdate);
        }

        protected virtual void ContinueToSocialLogin()
        {
            this.Dispatch(StateMachineEvents.Triggers.ToLogin);
        }

        protected virtual void ContinueToLobby()
        {
            this.Dispatch(StateMachineEvents.Triggers.To3DLobbyLoader);
        }

        // --- Analytics

        protected void LogLobbyDownloadProgress(float progress)
        {
            // A start is logged only for the first progress value strictly between 0 and 1.
            // Example: reports of 0, 0.3, 0.6 and 1 log the start at 0.3 only. If only 0 and 1 are
            // reported, no start is logged, and LogLobbyDownloadCompleted then logs nothing
            // either.
            if (progress > 0f && progress < 1f && !this._isDownloadingBundles)
            {
                this.LogLobbyDownloadStarted();
            }
        }

        protected void LogLobbyDownloadStarted()
        {
            this._isDownloadingBundles = true;
            this.AnalyticsModel.LogAssetsLobbyStarted();
        }

        protected void LogLobbyDownloadCompleted()
        {
            // Completed and failed are logged only after a logged start. Each clears the flag so
            // that a later run can log its own start.
            if (this._isDownloadingBundles)
            {
                this._isDownloadingBundles = false;
                this.AnalyticsModel.LogAssetsLobbyCompleted();
            }
        }

        protected void LogLobbyDownloadFailed()
        {
            if (this._isDownloadingBundles)
            {
                this._isDownloadingBundles = false;
                this.AnalyticsModel.LogAssetsLobbyFailed();
            }
        }
    }
}
