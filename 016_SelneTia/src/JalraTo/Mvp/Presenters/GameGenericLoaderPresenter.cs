/*
 * Drives the switch from the current scene into a game. On entering the state it trims the loaded
 * asset bundles and unloads whichever known scene is open. It then loads the game scene, starts
 * the game through the game model and asks the GDK to create it, reporting load type and progress
 * to the preloader along the way. Failures from the start promise and from the GDK Error event go
 * through two ProcessException overloads, which look the error up in four maps filled by
 * RegisterErrors. The error they show carries a callback that either returns to the lobby or
 * retries the start, and a flag shared by these paths keeps a loading status that arrives right
 * after an error from moving the state machine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elrorex.Gdk;
using SelneTia.Cashman.Models.Missions;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.View;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Audio;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Errors.Impl;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Utilities;
using SelneTia.Framework.Utilities.CoroutineScheduler;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    /// <summary>
    /// OnInitializeState must run before OnEnterState, because the preloader setup, the bundle
    /// lists and the game start all read the stored payload and configuration.
    /// </summary>
    public class GameGenericLoaderPresenter : SceneLoaderPresenter, IInitializeStateHandler<ICurrentGamePayload>, IEnterStateHandler, IExitStateHandler
    {
        private ICurrentGamePayload _currentGamePayload;
        private readonly MutableBindableProperty<IGameConfiguration> _gameConfiguration = new MutableBindableProperty<IGameConfiguration>();
        /// <summary>
        /// There is one map per error source, and each pairs an enum value with the Error shown and
        /// the callback attached to it, so the same kind of failure from different sources can map
        /// differently.
        /// </summary>
        private ErrorMap<LoadingError, Error> _loadingErrorMap = new ErrorMap<LoadingError, Error>();
        private ErrorMap<GameAssetError, Error> _assetErrorMap = new ErrorMap<GameAssetError, Error>();
        private ErrorMap<AtlasError, Error> _atlasErrorMap = new ErrorMap<AtlasError, Error>();
        private ErrorMap<GdkError, Error> _gdkErrorMap = new ErrorMap<GdkError, Error>();
        /// <summary>
        /// Both ProcessException overloads set this flag and ConsiderLoadingError reads it: while
        /// it is set one status change is ignored, and then the flag is cleared;
        /// AttemptToRestartGame also clears it before starting again.
        /// </summary>
        private bool _loaderHasError;
        
        public BindableProperty<IGameConfiguration> GameConfiguration => _gameConfiguration;

        /// <summary>
        /// These models are resolved from Locator on every access, not cached.
        /// </summary>
        private IGdkModel GdkModel => Locator.Get<IGdkModel>();

        private ICashmanGameAssetsModel GameAssetsModel => Locator.Get<ICashmanGameAssetsModel>();

        private ICashmanGameModel GameModel => Locator.Get<ICashmanGameModel>();

        private ICashmanWalletModel WalletModel => Locator.Get<ICashmanWalletModel>();

        private ICashmanMissionsModel MissionsModel => Locator.Get<ICashmanMissionsModel>();

        /// <summary>
        /// The bundle dependencies of the configured game's bundle are looked up each time this is
        /// read, so _gameConfiguration must already be set.
        /// </summary>
        private IList<string> CurrentGameBundles
        {
            get
            {
                string gameBundleName = GameTileFactory.GetGameBundleName(_gameConfiguration.Value);
                return AssetModel.GetBundleDependencies(gameBundleName);
            }
        }

        /// <summary>
        /// This is the core preloader bundles, then the current game's dependencies, then, if a
        /// mission is active, the bundles of the games that qualify for it. The sequence is lazy
        /// and Concat keeps duplicates; it is only evaluated when KeepOnlyBundles enumerates it.
        /// </summary>
        private IEnumerable<string> BundlesToKeep
        {
            get
            {
                IEnumerable<string> bundlesToKeep = AssetBundleGroupDefinitions.CoreGamePreloaderBundlesToKeep.ToList().Concat(CurrentGameBundles);

                if (MissionsModel.HasCurrentMission)
                {
                    bundlesToKeep = bundlesToKeep.Concat(GameModel.GetBundleFromMissionQualifyingGames(MissionsModel.CurrentMission.Value));
                }

                return bundlesToKeep;
            }
        }

        public void OnInitializeState(ICurrentGamePayload game)
        {
            _currentGamePayload = game;
            // This sets the bindable configuration that CurrentGameBundles reads, and its
            // listeners stay attached until OnExitState flushes them.
            _gameConfiguration.Value = _currentGamePayload.GameTile.Game;
        }

        public void OnEnterState()
        {
            // The GDK error handler is attached first and the error maps are filled before the
            // unload chain starts, so a failure at any later step finds its entry.
            GdkModel.Error += OnGameError;
            InitializePreloader();
            RegisterErrors();
            // The scene swap starts only after unused assets have been unloaded, and it then runs
            // as a coroutine on the scheduler singleton.
            UnloadAssetBundles().Then(() =>
            {
                SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(UnloadSceneAndLoadGame(_currentGamePayload));
            });
        }

        public void OnExitState()
        {
            // This clears the listeners on the configuration and the loading status and detaches
            // the error handler, undoing the subscriptions made in OnEnterState and
            // OnStartComplete, before syncing the displayed wallet balance.
            _gameConfiguration.FlushListeners();
            GdkModel.Error -= OnGameError;
            GdkModel.CurrentLoadingStatus.FlushListeners();
            WalletModel.SynchronizeDisplayBalance();
        }

        public override void InitializePreloader()
        {
            // When the newest assets for the game are already loaded, the bar starts full with no
            // load type. Otherwise it starts at 0 and shows the game name, and the progress
            // callback on StartGame advances it.
            if (GameAssetsModel.IsLatestAssetLoaded(_currentGamePayload.GameTile.Game))
            {
                ReportLoadingType(LoadType.Nothing);
                ReportDownloadProgress(1);
            }
            else
            {
                ReportLoadingType(LoadType.Game);
                ReportLoadingOfGame(_currentGamePayload.GameTile.Game.DisplayName);
                ReportDownloadProgress(0);
            }
        }

        private IPromise UnloadAssetBundles()
        {
            // The asset model is told to keep only BundlesToKeep before unused assets are
            // unloaded, and the returned promise gates the scene swap in OnEnterState.
            AssetModel.KeepOnlyBundles(BundlesToKeep);
            return AssetModel.UnloadUnusedAssets();
        }

        private IEnumerator UnloadSceneAndLoadGame(ICurrentGamePayload game)
        {
            // The unload waits until the current frame has finished rendering.
            yield return new WaitForEndOfFrame();

            UnloadLastScene();
        }

        /// <summary>
        /// At most one scene is unloaded, checked in the order lobby, game, collectables.
        /// LoadSceneAndGame runs once that unload resolves, or at once if none of those scenes is
        /// loaded.
        /// </summary>
        private void UnloadLastScene()
        {
            if (AssetModel.IsLevelLoaded("lobby3d/lobby3d"))
            {
                // The lobby coroutine group is stopped first, and the lobby scene is unloaded only
                // in the completion callback of that stop.
                SingletonBehaviour<CoroutineScheduler>
                    .Instance.StopAllCoroutineGroup(CoroutineScheduler.CoroutineGroupType.LobbyGroup, 5, true, () =>
                    {
                        AssetModel.UnloadLevel("lobby3d/lobby3d").Then(LoadSceneAndGame);
                    });
            }
            else if (AssetModel.IsLevelLoaded("game/GameScene"))
            {
                // A game scene left from an earlier game is unloaded, and LoadSceneAndGame then
                // loads it again.
                AssetModel.UnloadLevel("game/GameScene").Then(LoadSceneAndGame);
            }
            else if (AssetModel.IsLevelLoaded("collectables_scene/CollectablesScene"))
            {
                AssetModel.UnloadLevel("collectables_scene/CollectablesScene").Then(LoadSceneAndGame);
            }
            else
            {
                LoadSceneAndGame();
            }
        }

        private void LoadSceneAndGame()
        {
            // If the scene load fails, the game start is skipped entirely and control ends in
            // OnSceneLoadError.
            LoadScene("game/GameScene").Then(OnSceneLoaded).Fail(OnSceneLoadError);
        }

        private void OnSceneLoadError(Exception ex)
        {
            // A failed scene load is not looked up in the error maps; instead a generic error is
            // shown whose callback restarts the application.
            var game = Error.GenericError.WithCallBack(ApplicationModel.RestartApplication);
            ThrowError(game);
        }

        private void OnSceneLoaded()
        {
            // AttemptToRestartGame also re-enters here. Download progress from the start promise
            // drives the preloader bar, and failures go to ProcessException(Exception).
            GameModel.StartGame(_currentGamePayload.GameTile, _currentGamePayload.CoinDenomination)
                .Then(OnStartComplete)
                .Fail(OnStartGameError)
                .Progress(ReportDownloadProgress);
        }

        private void OnStartComplete()
        {
            // The load type switches to Lobby once the start resolves, and the status listener is
            // attached before CreateGame so that statuses raised during creation reach it.
            ReportLoadingType(LoadType.Lobby);
            GdkModel.CurrentLoadingStatus.OnChange += OnLoadingStatusChanged;
            GdkModel.CreateGame();
        }

        private void OnLoadingStatusChanged(LoadingStatus status)
        {
            ConsiderLoadingError(status);
        }

        /// <summary>
        /// Complete moves to the game state and RecoveryEntered moves to the recovery state; other
        /// statuses do nothing. If an error was processed since the last status, that status is
        /// ignored. The flag is cleared either way, so a status that arrives after an error is
        /// dropped once and later ones are handled again.
        /// </summary>
        private void ConsiderLoadingError(LoadingStatus status)
        {
            if (!_loaderHasError)
            {
                switch (status)
                {
                    case LoadingStatus.Complete:
                        Dispatch(StateMachineEvents.Triggers.ToGame);
                        break;
                    case LoadingStatus.RecoveryEntered:
                        Dispatch(StateMachineEvents.Triggers.GameRecoveryEntered);
                        break;    
                }
            }
            _loaderHasError = false;
        }
        
        private void OnStartGameError(Exception exception)
        {
            ProcessException(exception);
        }
        
        /// <summary>
        /// This handles GdkModel.Error; it is attached in OnEnterState and detached in OnExitState.
        /// </summary>
        private void OnGameError(GdkError error)
        {
            ProcessException(error);
        }

        /// <summary>
        /// Each overload routes a registration to the map for its enum type, and because they are
        /// protected, derived presenters can call them too.
        /// </summary>
        protected void AddHandledError(LoadingError exception, Error error, Action callback)
        {
            _loadingErrorMap.AddHandledError(exception, error, callback);
        }
        
        protected void AddHandledError(GameAssetError exception, Error error, Action callback)
        {
            _assetErrorMap.AddHandledError(exception, error, callback);
        }
        
        protected void AddHandledError(AtlasError exception, Error error, Action callback)
        {
            _atlasErrorMap.AddHandledError(exception, error, callback);
        }
        
        protected void AddHandledError(GdkError exception, Error error, Action callback)
        {
            _gdkErrorMap.AddHandledError(exception, error, callback);
        }
        
        /// <summary>
        /// A DownloadException bypasses every map: the retry-policy failure is logged with its HTTP
        /// status, and a download timeout error that returns to the lobby is shown. Any other
        /// exception is checked against each typed wrapper, and the wrapped Error is passed to the
        /// matching map. If error is still null afterwards, including for exception types that none
        /// of the checks match, an unhandled game error that returns to the lobby is shown.
        /// </summary>
        protected void ProcessException(Exception ex)
        {
            Error error = null;
            
            // The flag is set before any branch, so the next loading status is dropped even on the
            // download path.
            _loaderHasError = true;
            
            if (ex is DownloadException downloadException)
            {
                AnalyticsModel.LogRetryPolicyFailed(downloadException.HttpStatusCode.ToString());
                var downloadTimeoutError = CashmanDownloadError.DownloadTimeoutGameLoader.WithCallBack(ReturnToLobby);

                ThrowError(downloadTimeoutError);
                return;
            }
            if (ex is LoadingException loadingException)
            {
                _loadingErrorMap.ProcessException(loadingException.Error, out error);
            }
            
            if (ex is AssetException assetException)
            {
                _assetErrorMap.ProcessException(assetException.Error, out error);
            }
            
            if (ex is AtlasException atlasException)
            {
                _atlasErrorMap.ProcessException(atlasException.Error, out error);
            }
            
            if (error != null)
            {
                ThrowError(error);
            }
            else
            {
                var genericError = GameError.UnhandledGameError.WithCallBack(ReturnToLobby);
                ThrowError(genericError);
            }
        }

        /// <summary>
        /// A null GdkError skips the map and goes straight to the generic unhandled error.
        /// </summary>
        protected void ProcessException(GdkError exception)
        {
            Error error = null;
            
            _loaderHasError = true;
            
            if (exception != null)
            {
                _gdkErrorMap.ProcessException(exception, out error);
            }
            
            if (error != null)
            {
                ThrowError(error);
            }
            else
            {
                var genericError = GameError.UnhandledGameError.WithCallBack(ReturnToLobby);
                ThrowError(genericError);
            }
        }
        /// <summary>
        /// This runs on each OnEnterState. Most entries return to the lobby, while the restart,
        /// jackpot, internal GDK and bet failures use AttemptToRestartGame instead. Several source
        /// values share one displayed error; for example GenericError, RenderError and
        /// InternalGdkError from the GDK all show UnhandledGameError.
        /// </summary>
        private void RegisterErrors()
        {
            AddHandledError(GameAssetError.DeviceStorageFull, AssetError.DeviceStorageFull, ReturnToLobby);
            AddHandledError(GameAssetError.CorruptedZip, AssetError.DeviceStorageFull, ReturnToLobby);
            AddHandledError(GameAssetError.Unknown, GameError.UnhandledGameError, ReturnToLobby);

            AddHandledError(LoadingError.SelectGameFailed, GameError.SelectGameFailed, ReturnToLobby);
            AddHandledError(LoadingError.GameNotConfiguredCorrectly, GameError.GameNotConfiguredCorrectly, ReturnToLobby);
            AddHandledError(LoadingError.ProviderNotConfiguredCorrectly, GameError.ProviderNotConfiguredCorrectly, ReturnToLobby);

            AddHandledError(AtlasError.GameRemoved, GameError.GameDoesntExist, ReturnToLobby);
            AddHandledError(AtlasError.GameManifestIsNotConfiguredForThisVersion, GameError.SelectGameFailed, ReturnToLobby);
            AddHandledError(AtlasError.GameConfigurationIsNotValid, GameError.SelectGameFailed, ReturnToLobby);

            AddHandledError(GdkError.LoadingError, GameError.LoadFailed, ReturnToLobby);
            AddHandledError(GdkError.GenericError, GameError.UnhandledGameError, ReturnToLobby);
            AddHandledError(GdkError.RestartGameError, GameError.RestartGameFailed, AttemptToRestartGame);
            AddHandledError(GdkError.RenderError, GameError.UnhandledGameError, ReturnToLobby);
            AddHandledError(GdkError.InvalidBalanceError, GameError.InvalidBalance, ReturnToLobby);
            AddHandledError(GdkError.InvalidConfiguration, GameError.LoadFailed, ReturnToLobby);
            AddHandledError(GdkError.TriggerJackpotFailed, GameError.TriggerJackpotFailed, AttemptToRestartGame);
            AddHandledError(GdkError.CollectJackpotFailed, GameError.CollectJackpotFailed, AttemptToRestartGame);
            AddHandledError(GdkError.InternalGdkError, GameError.UnhandledGameError, AttemptToRestartGame);

            AddHandledError(GdkError.PlaceBetFailed, GameError.PlaceBetFailed, AttemptToRestartGame);
            AddHandledError(GdkError.SettleBetFailed, GameError.SettleBetFailed, AttemptToRestartGame);
        }

        /// <summary>
        /// The retry goes back to OnSceneLoaded, so the game scene stays loaded: StartGame runs
        /// again, and CreateGame follows if it succeeds. The error flag is cleared first so that
        /// the next status is handled, and with no payload there is nothing to start, so it falls
        /// back to the lobby.
        /// </summary>
        protected virtual void AttemptToRestartGame()
        {
            if (_currentGamePayload != null)
            {
                _loaderHasError = false;
                OnSceneLoaded();
            }
            else
            {
                ReturnToLobby();
            }
        }
        
        /// <summary>
        /// The game is ended through the GDK model before the state machine moves to the lobby.
        /// </summary>
        protected virtual void ReturnToLobby()
        {
            GdkModel.EndGame(true);
            Dispatch(StateMachineEvents.Triggers.ToLobby);
        }
    }
}
