/*
 * Runs the loading phase that leads from boot into the lobby. Entering the state stops init-group
 * coroutines, unloads any scene left loaded, and requests startup. Startup only runs once the
 * landscape reorientation started in Awake has also finished. It then runs one promise chain in
 * order: application start, Facebook start and optional sign-in, collectables update, lobby,
 * provider and per-game asset downloads, jackpots and prefab precaching, and finally a trigger to
 * the next state. Each step wraps a model call in its own promise, records failures, and raises an
 * error dialog whose callback either reruns startup or restarts the application.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.CashmanAbTest;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Mvp.Models.User;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Faye;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Promises;
using SelneTia.Framework.Promises.Impl;
using SelneTia.Framework.Utilities;
using UnityEngine;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.Cashman.Models.Missions;
using IPromise = SelneTia.CyleBex.Core.Promises.IPromise;
using Promise = SelneTia.CyleBex.Core.Promises.Promise;
using PriorityOrderEnum = SelneTia.Framework.Mvp.Models.Assets.Bundle.PriorityOrderEnum;
using AssetException = SelneTia.Framework.Mvp.Models.Game.Data.AssetException;
using GameAssetError = SelneTia.Framework.Mvp.Models.Game.Data.GameAssetError;
using CashmanEventLogger = SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;
using Error = SelneTia.Framework.Mvp.Models.Errors.Error;
using IJackpotsModel = SelneTia.Framework.Mvp.Models.Jackpots.Impl.IJackpotsModel;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    /// <summary>
    /// Handles state entry and two initialize calls. The initialize calls only store their payloads
    /// in fields, for later steps to read.
    /// </summary>
    public class ApplicationPreloaderPresenter : PreloaderPresenter, IEnterStateHandler, IInitializeStateHandler<ApplicationPreloaderPresenter.BootTransitionPayload>, IInitializeStateHandler<IExitingCollectablesPayload>
    {
        /// <summary>
        /// HTTP 422 (Unprocessable Entity), compared against the response status in
        /// IsUprocessableEntityError.
        /// </summary>
        private const long UnprocessableEntityResponseCode = 422L;

        /// <summary>
        /// The promise chain built by DoStartup. FinalizeChain disposes it and sets it back to
        /// null, either when the chain finishes or when the presenter is destroyed.
        /// </summary>
        protected IPromiseChain Chain;
        /// <summary>
        /// Position in GamesToDownloadOnDemand for the recursive game download. It is advanced
        /// before each load and never reset here, so a rerun of the chain resumes after the games
        /// it has already started.
        /// </summary>
        protected int _gamesToDownloadIndex;
        private BootTransitionPayload _bootTransitionPayload;
        private IExitingCollectablesPayload _exitingCollectablesPayload;
        /// <summary>
        /// Set only by OnReorientComplete. Startup is held back until this is true.
        /// </summary>
        private bool _orientationChangeComplete;

        public ApplicationPreloaderPresenter()
        {
        }

        /// <summary>
        /// Each model property looks its service up in Locator on every read instead of caching it.
        /// </summary>
        protected ICashmanFacebookModel FacebookModel
        {
            get { return Locator.Get<ICashmanFacebookModel>(); }
        }

        protected ICashmanGameAssetsModel GdkAssetModel
        {
            get { return Locator.Get<ICashmanGameAssetsModel>(); }
        }

        protected ICashmanGameModel GameModel
        {
            get { return Locator.Get<ICashmanGameModel>(); }
        }

        protected ICashmanUserModel UserModel
        {
            get { return Locator.Get<ICashmanUserModel>(); }
        }

        protected ICashmanWalletModel WalletModel
        {
            get { return Locator.Get<ICashmanWalletModel>(); }
        }

        protected IJackpotsModel JackpotsModel
        {
            get { return Locator.Get<IJackpotsModel>(); }
        }

        protected IFayeModel FayeModel
        {
            get { return Locator.Get<IFayeModel>(); }
        }

        private ICashmanAbTestModel CashmanAbTestModel
        {
            get { return Locator.Get<CashmanAbTestModel>(); }
        }

        private ICashmanMissionsModel MissionsModel
        {
            get { return Locator.Get<ICashmanMissionsModel>(); }
        }

        private ICashmanCollectablesModel CollectablesModel
        {
            get { return Locator.Get<ICashmanCollectablesModel>(); }
        }

        /// <summary>
        /// The deferred startup action. Startup assigns it and ConsiderStartupHandler invokes it.
        /// It is never cleared, so after reorientation every later Startup call runs DoStartup
        /// immediately.
        /// </summary>
        protected event Action _onStartup;

        /// <summary>
        /// Unloading the last scene is started but not awaited, so Init can begin the chain while
        /// that unload is still pending. The collectables bundles are unloaded only after the scene
        /// unload resolves.
        /// </summary>
        public virtual void OnEnterState()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.StopAllCoroutineGroup(CoroutineScheduler.CoroutineGroupType.InitGroup, 2, true, null);
            ApplicationFlowModel.SetIsWatchersEnabled(true);
            UnloadLastScene().Then(UnloadCollectablesAssets);
            Init();
        }

        /// <summary>
        /// Checks the game scene, then the 3D lobby, then the collectables scene, and unloads only
        /// the first one found. If both the game and lobby scenes were loaded, only the game scene
        /// is unloaded.
        /// </summary>
        private IPromise UnloadLastScene()
        {
            if (AssetModel.IsLevelLoaded("game/GameScene"))
            {
                return AssetModel.UnloadLevel("game/GameScene");
            }
            if (AssetModel.IsLevelLoaded("lobby3d/lobby3d"))
            {
                return AssetModel.UnloadLevel("lobby3d/lobby3d");
            }
            if (AssetModel.IsLevelLoaded("collectables_scene/CollectablesScene"))
            {
                return AssetModel.UnloadLevel("collectables_scene/CollectablesScene");
            }
            // When no known scene is loaded, returns a promise that is already dispatched, so the
            // caller's Then continuation can still proceed.
            Promise completed = new Promise();
            completed.Dispatch();
            return completed;
        }

        private void Init()
        {
            // If reorientation has already finished, Startup starts the chain synchronously. In
            // that case the progress and load-type reports from InitializePreloader come after the
            // chain's first step has begun.
            Startup();
            InitializePreloader();
        }

        /// <summary>
        /// Registers dependencies between coroutine groups, then starts the landscape reorientation
        /// in the app group. Its completion callback supplies one of the two conditions that
        /// startup waits for.
        /// </summary>
        protected override void Awake()
        {
            CoroutineScheduler scheduler = SingletonBehaviour<CoroutineScheduler>.Instance;
            scheduler.AddDependency(CoroutineScheduler.CoroutineGroupType.AppGroup, CoroutineScheduler.CoroutineGroupType.InitGroup);
            scheduler.AddDependency(CoroutineScheduler.CoroutineGroupType.AppGroup, CoroutineScheduler.CoroutineGroupType.LobbyGroup);
            scheduler.AddDependency(CoroutineScheduler.CoroutineGroupType.LobbyGroup, CoroutineScheduler.CoroutineGroupType.Download);
            scheduler.RunCoroutine(ChangeOrientation(ScreenOrientation.LandscapeLeft, OnReorientComplete), CoroutineScheduler.CoroutineGroupType.AppGroup, null, null);
        }

        /// <summary>
        /// After base cleanup, disposes any running chain and invalidates the Lambda-wrapped
        /// callbacks.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            FinalizeChain();
            InvalidateLambdas();
        }

        /// <summary>
        /// Can be called twice, from the chain's Finally and from OnDestroy, but disposes only once
        /// because Chain is nulled after the first call.
        /// </summary>
        protected void FinalizeChain()
        {
            if (Chain != null)
            {
                ((IDisposablePromise)Chain).Dispose();
                Chain = null;
            }
        }

        /// <summary>
        /// Puts the preloader display into a full-progress, lobby-loading state.
        /// </summary>
        public override void InitializePreloader()
        {
            ReportDownloadProgress(1f);
            ReportLoadingType(LoadType.Lobby);
        }

        private void OnReorientComplete()
        {
            _orientationChangeComplete = true;
            ConsiderStartupHandler();
        }

        /// <summary>
        /// Assigns DoStartup as the pending action. It runs now if reorientation is done; otherwise
        /// OnReorientComplete runs it later.
        /// </summary>
        private void Startup()
        {
            _onStartup = DoStartup;
            ConsiderStartupHandler();
        }

        /// <summary>
        /// Each Chain step returns a promise and the steps run in the listed order.
        /// OnLoadingComplete runs only after the last step succeeds, and FinalizeChain runs in
        /// Finally either way. A step's failure raises an error dialog whose retry callback reaches
        /// Startup, which builds a fresh chain.
        /// </summary>
        protected virtual void DoStartup()
        {
            Chain = new PromiseChain();
            ((IPromise)Chain.Chain(StartApplication)
                .Chain(StartFacebook)
                .Chain(SignInToFacebook)
                .Chain(UpdateCollectablesSupportingAssetCleanUp)
                .Chain(DownloadLobbyAssets)
                .Chain(DownloadProviderAssets)
                .Chain(DownloadGameAssets)
                .Chain(LoadJackpots)
                .Chain(PrecacheAssets))
                .Then(Lambda(OnLoadingComplete))
                .Finally(FinalizeChain);
            // Building the chain does not start it; Do begins the first step.
            Chain.Do();
        }

        private void UnloadCollectablesAssets()
        {
            // Removes every bundle tagged collectables after the previous scene has been unloaded.
            AssetModel.UnloadBundlesByTag("collectables", true);
        }

        /// <summary>
        /// Both conditions are required: startup must have been requested and reorientation must be
        /// complete, in either order.
        /// </summary>
        private void ConsiderStartupHandler()
        {
            if (_orientationChangeComplete && _onStartup != null)
            {
                _onStartup();
            }
        }

        /// <summary>
        /// First reprioritises asset loading: game tiles get the highest priority and are unpaused,
        /// and collectables drop to normal. It then decides the result either from a boot payload
        /// or by calling ApplicationModel.Startup.
        /// </summary>
        protected virtual IPromise StartApplication()
        {
            IPromise outcome = new Promise();
            ErrorModel.SetAutomaticOutOfSpaceErrorDisplayingAllowed(true);
            ApplicationModel.EnableRestart(false);
            AssetModel.SetPriorityOrder(PriorityOrderEnum.Highest, AssetBundleCategory.GameTile, false);
            AssetModel.SetPaused(false, AssetBundleCategory.GameTile, false);
            AssetModel.SetPriorityOrder(PriorityOrderEnum.Normal, AssetBundleCategory.Collectable, true);
            // A boot payload carries the result of a startup already attempted, so
            // ApplicationModel.Startup is not called again. For example, a payload with a null
            // StartupException goes straight to the success handler.
            if (_bootTransitionPayload != null)
            {
                if (_bootTransitionPayload.StartupException == null)
                {
                    HandleStartupCompleteSuccess(outcome);
                }
                else
                {
                    HandleStartupCompleteFail(outcome, _bootTransitionPayload.StartupException);
                }
            }
            else
            {
                ApplicationModel.Startup()
                    .Then(() => HandleStartupCompleteSuccess(outcome))
                    .Fail(error => HandleStartupCompleteFail(outcome, error));
            }
            return outcome;
        }

        /// <summary>
        /// A successful startup still fails the step for a blocked account. The user is sent to the
        /// blocked-user state, and a new exception is logged and reported as the failure.
        /// </summary>
        private void HandleStartupCompleteSuccess(IPromise outcome)
        {
            if (UserModel.AccountStatus.Blocked)
            {
                ShowBlockedUserMessage();
                Exception blockedException = new Exception("User Blocked");
                EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.AccountBlocked, blockedException);
                outcome.ReportFail(blockedException);
            }
            else
            {
                outcome.Dispatch();
            }
        }

        /// <summary>
        /// A VersionRequiredException sends the user to the forced-update state instead of an error
        /// dialog. Every other exception goes to the start error handler. The step fails in both
        /// cases.
        /// </summary>
        private void HandleStartupCompleteFail(IPromise outcome, Exception error)
        {
            if (error.Is<VersionRequiredException>())
            {
                ShowForcedUpdateMessage(error as VersionRequiredException);
            }
            else
            {
                StartApplicationExceptionHandler(error, CashmanEventLogger.LoadingEvent.ApplicationModelInitFail);
            }
            outcome.ReportFail(error);
        }

        /// <summary>
        /// Caches these UI prefabs as GameObjects before the loader finishes.
        /// </summary>
        protected virtual IPromise PrecacheAssets()
        {
            return AssetModel.PreCacheAssets<GameObject>(new string[]
            {
                "ui/View_Missions",
                "ui/View_GameInfo_Scroller",
                "ui/View_PiggyBank",
                "ui/UI_TapThePig",
                "ui/Landscape_Group",
                "ui/Portrait_Group"
            });
        }

        /// <summary>
        /// Passes jackpot initialization through. On failure it raises the application-start error
        /// dialog before failing the step.
        /// </summary>
        protected virtual IPromise LoadJackpots()
        {
            IPromise outcome = new Promise();
            JackpotsModel.InitializeJackpots()
                .Then(Lambda(() => outcome.Dispatch()))
                .Fail(Lambda<Exception>(error =>
                {
                    StartApplicationExceptionHandler(error, CashmanEventLogger.LoadingEvent.JackpotModelInitFail);
                    outcome.ReportFail(error);
                }));
            return outcome;
        }

        /// <summary>
        /// Succeeds at once if Facebook is already initialized; otherwise it waits on the model's
        /// Initialized promise. On failure it logs out and shows a mapped error through
        /// HandleFacebookException.
        /// </summary>
        protected virtual IPromise StartFacebook()
        {
            IPromise outcome = new Promise();
            if (FacebookModel.IsInitialized)
            {
                outcome.Dispatch();
            }
            else
            {
                FacebookModel.Initialized
                    .Then(Lambda(() => outcome.Dispatch()))
                    .Fail(Lambda<Exception>(error =>
                    {
                        HandleFacebookException(error);
                        EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.StartFacebookFail, error);
                        outcome.ReportFail(error);
                    }));
            }
            return outcome;
        }

        /// <summary>
        /// Signs in only when Facebook already reports a login; without one the step simply
        /// succeeds. After sign-in it repeats the blocked-account check, logging it under the
        /// sign-in event.
        /// </summary>
        protected virtual IPromise SignInToFacebook()
        {
            IPromise outcome = new Promise();
            if (FacebookModel.IsLoggedIn)
            {
                FacebookModel.AutomaticSignIn()
                    .Then(Lambda(() =>
                    {
                        if (UserModel.AccountStatus.Blocked)
                        {
                            ShowBlockedUserMessage();
                            Exception blockedException = new Exception("User Blocked");
                            EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.SignIntoFacebookFail, blockedException);
                            outcome.ReportFail(blockedException);
                        }
                        else
                        {
                            outcome.Dispatch();
                        }
                    }))
                    .Fail(Lambda<Exception>(error =>
                    {
                        EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.SignIntoFacebookFail, error);
                        HandleFacebookException(error);
                        outcome.ReportFail(error);
                    }));
            }
            else
            {
                outcome.Dispatch();
            }
            return outcome;
        }

        /// <summary>
        /// Loads the preloader bundle group with lobby analytics around it. Progress goes to both
        /// the loader display and the outcome. A failure is recorded twice, as
        /// DownloadLobbyAssetsFail and through LogLobbyDownloadFailed as LoadBundlesFail.
        /// </summary>
        protected virtual IPromise DownloadLobbyAssets()
        {
            LogLobbyDownloadStarted();
            AnalyticsModel.LogAssetsLobbyLoading();
            IPromise outcome = new Promise();
            ReportLoadingType(LoadType.Lobby);
            AssetModel.LoadBundle(AssetBundleGroupDefinitions.ApplicationPreloaderToLoad, true, null)
                .Then(Lambda<List<IAssetBundle>>(bundles =>
                {
                    LogLobbyDownloadCompleted();
                    outcome.Dispatch();
                }))
                .Fail(Lambda<Exception>(error =>
                {
                    EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.DownloadLobbyAssetsFail, error);
                    DownloadAssetsExceptionHandler(error);
                    LogLobbyDownloadFailed(error);
                    outcome.ReportFail(error);
                }))
                .Progress(Lambda<float>(progress =>
                {
                    ReportDownloadProgress(progress);
                    outcome.ReportProgress(progress);
                }));
            return outcome;
        }

        /// <summary>
        /// Skips the download when the latest default common asset is already loaded. The loading
        /// type switches to Provider only when a download is actually needed.
        /// </summary>
        protected virtual IPromise DownloadProviderAssets()
        {
            IPromise outcome = new Promise();
            if (GdkAssetModel.IsLatestAssetLoaded(GdkAssetModel.DefaultCommonAsset))
            {
                outcome.Dispatch();
            }
            else
            {
                ReportLoadingType(LoadType.Provider);
                DownloadCommonAssets()
                    .Then(Lambda(() => outcome.Dispatch()))
                    .Fail(Lambda<Exception>(error =>
                    {
                        EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.DownloadProviderAssetsFail, error);
                        DownloadAssetsExceptionHandler(error);
                        outcome.ReportFail(error);
                    }))
                    .Progress(Lambda<float>(progress =>
                    {
                        ReportDownloadProgress(progress);
                        outcome.ReportProgress(progress);
                    }));
            }
            return outcome;
        }

        protected IPromise DownloadCommonAssets()
        {
            return GdkAssetModel.LoadCommonAsset();
        }

        /// <summary>
        /// Starts the recursive per-game download with a fresh promise. Faye is started only after
        /// every queued game has loaded.
        /// </summary>
        protected virtual IPromise DownloadGameAssets()
        {
            IPromise outcome = new Promise();
            DownloadGameAssets(new Promise())
                .Then(Lambda(() =>
                {
                    FayeModel.StartFaye();
                    outcome.Dispatch();
                }))
                .Fail(Lambda<Exception>(error =>
                {
                    EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.DownloadGameAssetsFail, error);
                    DownloadAssetsExceptionHandler(error);
                    outcome.ReportFail(error);
                }))
                .Progress(Lambda<float>(progress =>
                {
                    ReportDownloadProgress(progress);
                    outcome.ReportProgress(progress);
                }));
            return outcome;
        }

        /// <summary>
        /// Loads one game per call and recurses on its success, then dispatches once the index
        /// reaches the list count. With three games and the index at 0, calls load games 0, 1 and
        /// 2, and the fourth call dispatches. A failure stops the recursion.
        /// </summary>
        protected IPromise DownloadGameAssets(IPromise outcome)
        {
            // The list is read again on every recursive call.
            List<IGameConfiguration> games = GameModel.GamesToDownloadOnDemand.Value;
            if (games.Count > _gamesToDownloadIndex)
            {
                // The game's name is shown only when its asset is not already up to date, but
                // LoadAsset is still called for every game.
                if (!GdkAssetModel.IsLatestAssetLoaded(games[_gamesToDownloadIndex]))
                {
                    string displayName = games[_gamesToDownloadIndex].DisplayName;
                    ReportLoadingOfGame(displayName);
                }
                IGameAssetsModel assetsModel = GdkAssetModel;
                // Post-increment: index keeps the current game while the field moves past it
                // before the load starts. After a failure, a rerun therefore begins with the next
                // game.
                int index = _gamesToDownloadIndex++;
                assetsModel.LoadAsset(games[index], false)
                    .Then(Lambda(() => DownloadGameAssets(outcome)))
                    .Fail(Lambda<Exception>(error =>
                    {
                        UnityEngine.Debug.Log("Game error " + error);
                        outcome.ReportFail(error);
                    }))
                    .Progress(Lambda<float>(outcome.ReportProgress));
            }
            else
            {
                outcome.Dispatch();
            }
            return outcome;
        }

        /// <summary>
        /// A fully successful chain moves the state machine to the GDPR state.
        /// </summary>
        protected virtual void OnLoadingComplete()
        {
            Dispatch(StateMachineEvents.Triggers.ToGDPR, null);
        }

        /// <summary>
        /// Moves the state machine to the 3D lobby loader state.
        /// </summary>
        protected void ContinueToLobby()
        {
            Dispatch(StateMachineEvents.Triggers.To3DLobbyLoader, null);
        }

        /// <summary>
        /// Dispatches the outcome in Finally, so a missions update failure never fails the caller.
        /// A null value is passed for the optional argument.
        /// </summary>
        protected IPromise UpdateMissions()
        {
            IPromise outcome = new Promise();
            MissionsModel.UpdateOnce(default(int?)).Finally(() => outcome.Dispatch());
            return outcome;
        }

        /// <summary>
        /// Always records the event first. An HttpException gets a connection-error dialog, and any
        /// other non-version exception gets a generic start error. Both retry by restarting the
        /// application; a version exception shows nothing here because the forced-update state
        /// handles it.
        /// </summary>
        private void StartApplicationExceptionHandler(Exception error, Enum eventLoggerLoadingFailType)
        {
            EventLogger.RecordExceptionEvent(eventLoggerLoadingFailType, error);
            if (error is HttpException)
            {
                ThrowError(Error.ApplicationStartConnectionError.WithCallBack(ApplicationModel.RestartApplication, false), true);
                return;
            }
            if (!(error is VersionRequiredException))
            {
                ThrowError(Error.ApplicationStart.WithCallBack(ApplicationModel.RestartApplication, false), true);
            }
        }

        /// <summary>
        /// Maps a download failure to a dialog whose retry reruns startup. A DownloadException
        /// returns early with the lobby timeout dialog. Disk-out-of-space overrides any
        /// AssetException mapping and clears the scheduler's out-of-space flag. Unknown or unmapped
        /// errors fall back to the generic asset error; for example, AssetException with
        /// CorruptedZip shows the corrupted-zip dialog.
        /// </summary>
        protected void DownloadAssetsExceptionHandler(Exception ex)
        {
            Error error = null;
            AssetException assetException = ex as AssetException;
            if (assetException != null)
            {
                switch (assetException.Error)
                {
                    case GameAssetError.CorruptedZip:
                        error = AssetError.CorruptedZip.WithCallBack(RestartDownload, false);
                        break;
                    case GameAssetError.DeviceStorageFull:
                        error = AssetError.DeviceStorageFull.WithCallBack(RestartDownload, false);
                        break;
                    case GameAssetError.Unknown:
                        break;
                }
            }
            DownloadException downloadException = ex as DownloadException;
            if (downloadException != null)
            {
                // The HTTP status code is sent to analytics as a string before the timeout dialog
                // is shown.
                AnalyticsModel.LogRetryPolicyFailed(downloadException.HttpStatusCode.ToString());
                ThrowError(CashmanDownloadError.DownloadTimeoutLobby.WithCallBack(RestartDownload, false), true);
                return;
            }
            if (ex.Is<DiskOutOfSpaceException>())
            {
                AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.OutOfSpace);
                error = AssetError.DeviceStorageFull.WithCallBack(RestartDownload, false);
            }
            if (error != null)
            {
                ThrowError(error, true);
            }
            else
            {
                ThrowError(AssetError.GenericAssetError.WithCallBack(RestartDownload, false), true);
            }
        }

        /// <summary>
        /// True only for an HttpException whose response status is 422; any other exception type
        /// gives false.
        /// </summary>
        protected bool IsUprocessableEntityError(Exception error)
        {
            if (error is HttpException)
            {
                HttpException httpException = (HttpException)error;
                if (httpException.Response.HttpStatus == UnprocessableEntityResponseCode)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always logs out first. Facebook errors are split into password-changed, deauthorized and
        /// general login errors; Atlas or 422 errors show the merge error. All of these retry
        /// through RestartDownload, while any other exception restarts the whole application.
        /// </summary>
        protected void HandleFacebookException(Exception exception)
        {
            FacebookModel.Logout();
            if (exception is FacebookException)
            {
                FacebookException facebookException = exception as FacebookException;
                if (facebookException.AuthError == FacebookException.FacebookAuthError.PasswordChanged)
                {
                    ThrowError(Error.FacebookPasswordChanged.WithCallBack(RestartDownload, false), true);
                }
                else if (facebookException.ApiError == FacebookException.FacebookApiError.OAuthError)
                {
                    ThrowError(Error.FacebookAppDeauthorized.WithCallBack(RestartDownload, false), true);
                }
                else
                {
                    ThrowError(Error.FacebookLogin.WithCallBack(RestartDownload, false), true);
                }
            }
            else if (exception is AtlasException || IsUprocessableEntityError(exception))
            {
                ThrowError(Error.FacebookMerge.WithCallBack(RestartDownload, false), true);
            }
            else
            {
                ThrowError(Error.GenericError.WithCallBack(ApplicationModel.RestartApplication, false), true);
            }
        }

        /// <summary>
        /// Reruns Startup. Because reorientation is already complete, this builds and starts a new
        /// chain at once.
        /// </summary>
        protected virtual void RestartDownload()
        {
            Startup();
        }

        protected virtual void ShowBlockedUserMessage()
        {
            Dispatch(StateMachineEvents.Triggers.ToUserBlocked, null);
        }

        /// <summary>
        /// The exception's Versioning value is passed as the transition payload.
        /// </summary>
        protected virtual void ShowForcedUpdateMessage(VersionRequiredException versionRequiredException)
        {
            Dispatch(StateMachineEvents.Triggers.ToForcedUpdate, versionRequiredException.Versioning);
        }

        protected void LogLobbyDownloadStarted()
        {
            AnalyticsModel.LogAssetsLobbyStarted();
        }

        protected void LogLobbyDownloadCompleted()
        {
            AnalyticsModel.LogAssetsLobbyCompleted();
        }

        /// <summary>
        /// Records a LoadBundlesFail event and sends the error message to analytics.
        /// </summary>
        protected void LogLobbyDownloadFailed(Exception error)
        {
            EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.LoadBundlesFail, error);
            AnalyticsModel.LogAssetsLobbyFailed(error.Message);
        }

        /// <summary>
        /// StartApplication later reads this payload to decide whether to call
        /// ApplicationModel.Startup.
        /// </summary>
        public void OnInitializeState(BootTransitionPayload bootTransitionPayload)
        {
            _bootTransitionPayload = bootTransitionPayload;
        }

        /// <summary>
        /// Fetches collectables server data only when the feature is enabled, and never fails the
        /// outcome. When deletion is allowed, bundles are cleaned up if the feature is disabled or
        /// the update fails, but not after a successful update.
        /// </summary>
        private IPromise UpdateCollectables(bool isAssetBundleDeletionAllowed)
        {
            IPromise outcome = new Promise();
            if (CollectablesModel.IsFeatureEnabledForUser.Value)
            {
                ReportLoadingType(LoadType.CollectablesServerData);
                CollectablesModel.UpdateCollectables()
                    .Then(outcome.Dispatch)
                    .Fail(ex => HandleCollectablesFailure(ex, isAssetBundleDeletionAllowed, outcome));
            }
            else
            {
                if (isAssetBundleDeletionAllowed)
                {
                    DeleteCollectablesAssetBundlesIfRequired();
                }
                outcome.Dispatch();
            }
            return outcome;
        }

        protected IPromise UpdateCollectables()
        {
            return UpdateCollectables(false);
        }

        protected IPromise UpdateCollectablesSupportingAssetCleanUp()
        {
            return UpdateCollectables(true);
        }

        /// <summary>
        /// Logs a warning and still dispatches, so a collectables failure lets preloading continue.
        /// </summary>
        private void HandleCollectablesFailure(Exception exception, bool isAssetBundleDeletionAllowed, IPromise outcome)
        {
            if (isAssetBundleDeletionAllowed)
            {
                DeleteCollectablesAssetBundlesIfRequired();
            }
            Log.Warn(this, "Update Collectables call failed with Ex: {0} > message: {1}.\nContinuing Application Preloading.", new object[] { exception.GetType(), exception.Message });
            outcome.Dispatch();
        }

        private void DeleteCollectablesAssetBundlesIfRequired()
        {
            CollectablesModel.DeleteAssetBundlesIfRequired();
        }

        /// <summary>
        /// Stores the payload in a field.
        /// </summary>
        public void OnInitializeState(IExitingCollectablesPayload payload)
        {
            _exitingCollectablesPayload = payload;
        }

        /// <summary>
        /// Carries the result of an earlier startup attempt. StartApplication treats a null
        /// StartupException as success.
        /// </summary>
        public class BootTransitionPayload
        {
            public readonly bool IsBootTransition;
            public readonly Exception StartupException;

            public BootTransitionPayload(bool isBootTransition, Exception startupException)
            {
                IsBootTransition = isBootTransition;
                StartupException = startupException;
            }
        }
    }
}
