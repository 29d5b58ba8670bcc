/*
 * Moves the app from the lobby or a previous game into a game scene. When the state starts, it may
 * switch to portrait first. It then registers error mappings, sets up the preloader and loads the
 * logo, character, background and feature sprites into bindable properties, unloads the previous
 * scene and loads the game scene. Once the scene is loaded, GdkModel starts the game while
 * download progress is reported, then creates it, and the first loading status dispatches the game
 * or recovery trigger. Promise failures and the GdkModel.Error event both go through
 * ProcessException, which maps the error code to an Error and its callback, with a return to the
 * lobby as the fallback.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.Framework.Mvp.Models.Gdk;
using UnityEngine;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Errors.Impl;
using SelneTia.Framework.Mvp.Models.Gdk.Errors;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using Elrorex.Gdk;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using System;
using System.Collections;
using SelneTia.Framework.Mvp.Models.Gdk.Exceptions;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class GameLoaderPresenter : SceneLoaderPresenter, IInitializeStateHandler<CurrentGamePayload>
    {
        /// <summary>
        /// Stored by OnInitializeState; AttemptToRestartGame reads it to start the game again and
        /// goes back to the lobby while it is still null.
        /// </summary>
        private CurrentGamePayload _currentGamePayload;


        /// <summary>
        /// Backing fields for the read-only properties below; each is set only when its sprite load
        /// resolves, so views can first see an empty value.
        /// </summary>
        protected readonly MutableBindableProperty<Sprite> _gameLogo = new MutableBindableProperty<Sprite>();
        protected readonly MutableBindableProperty<Sprite> _gameCharacter = new MutableBindableProperty<Sprite>();
        protected readonly MutableBindableProperty<Sprite> _background = new MutableBindableProperty<Sprite>();
        protected readonly MutableBindableProperty<IList<FeatureInfo>> _features = new MutableBindableProperty<IList<FeatureInfo>>();

        /// <summary>
        /// ProcessException sets this to true. ConsiderLoadingError reads it to skip the
        /// game/recovery dispatch once and then clears it. AttemptToRestartGame also clears it
        /// before retrying.
        /// </summary>
        private bool _loaderHasError;
        /// <summary>
        /// One map per error source. RegisterErrors fills each with a target Error and a callback,
        /// and ProcessException looks them up by the code carried in the exception or event.
        /// </summary>
        private ErrorMap<LoadingError, Error> _loadingErrorMap = new ErrorMap<LoadingError, Error>();
        private ErrorMap<GameAssetError, Error> _assetErrorMap = new ErrorMap<GameAssetError, Error>();
        private ErrorMap<AtlasError, Error> _atlasErrorMap = new ErrorMap<AtlasError, Error>();
        private ErrorMap<GdkError, Error> _gdkErrorMap = new ErrorMap<GdkError, Error>();

        /// <summary>
        /// Resolved from Locator on every access, not cached; virtual so a subclass can supply
        /// another model.
        /// </summary>
        protected virtual GdkModel GdkModel { get { return Locator.Get<GdkModel>(); } }

        protected virtual GdkAssetModel GdkAssetModel => Locator.Get<GdkAssetModel>();

        public void OnEnable()
        {
            GdkModel.Error += OnGameError;
        }

        public void OnDisable()
        {
            GdkModel.Error -= OnGameError;
        }

        /// <summary>
        /// Called by the state machine. All work sits inside the callback, so for portrait games
        /// nothing is registered or loaded until the orientation coroutine reaches it. The sprite
        /// and feature loads are started but not awaited, so they run alongside the scene unload
        /// and the game load.
        /// </summary>
        public void OnInitializeState(CurrentGamePayload game)
        {
            _currentGamePayload = game;
            ChangeOrientationAfterDelay(_currentGamePayload.GameConfiguration.DisplayMode, () =>
            {
                RegisterErrors();
                InitializePreloader();

                // LoadSprite builds the path from sheet and name; a sheet "Foo" gives
                // gametiles_texture/Foo_Logo here.
                LoadSprite(game.GameConfiguration.SpritesheetName, "Logo").Then(Lambda<Sprite>(sprite => { _gameLogo.Value = sprite; }));
                LoadSprite(game.GameConfiguration.SpritesheetName, "Character").Then(Lambda<Sprite>(sprite => { _gameCharacter.Value = sprite; }));                
                LoadSprite(game.GameConfiguration.SpritesheetName, "Background").Then(Lambda<Sprite>(sprite => { _background.Value = sprite; }));

                LoadFeatures(game.GameConfiguration.SpritesheetName, game.GameConfiguration.GameFeatures);
                
                UnloadLastScene();
                LoadGame(game.GameConfiguration, game.CoinDenomination);
            });
        }

        /// <summary>
        /// Picks what the preloader shows. An already downloaded, up-to-date game reports no
        /// loading and progress 1. Otherwise it shows a game load with the display name, starting
        /// at 0; StartGame's Progress callback then advances that value.
        /// </summary>
        public override void InitializePreloader()
        {
            if(GdkAssetModel.IsGameDownloadedAndUpToDate(_currentGamePayload.GameConfiguration))
            {
                ReportLoadingType(LoadType.Nothing);
                ReportDownloadProgress(1);
            }
            else
            {
                ReportLoadingType(LoadType.Game);
                ReportLoadingOfGame(_currentGamePayload.GameConfiguration.DisplayName);
                ReportDownloadProgress(0);
            }
        }

        /// <summary>
        /// Checks the lobby level first, then the game level, and unloads at most one of them. The
        /// lobby level is unloaded from the callback passed to StopAllCoroutineGroup, not directly.
        /// </summary>
        private void UnloadLastScene()
        {
            if (AssetModel.IsLevelLoaded("lobby3d/lobby3d"))
            {
                CoroutineScheduler.Instance.StopAllCoroutineGroup(CoroutineScheduler.CoroutineGroupType.LobbyGroup, 5, true, () =>
                    AssetModel.UnloadLevel("lobby3d/lobby3d"));
            }
            else if (AssetModel.IsLevelLoaded("game/GameScene"))
            {
                AssetModel.UnloadLevel("game/GameScene");
            }
            else
            {
                Log.Warn(this, "There was no last scene somehow");
            }
        }
        
        /// <summary>
        /// Only portrait mode goes through a coroutine on the AppGroup. Any other mode runs the
        /// callback synchronously, so the setup in OnInitializeState happens at once.
        /// </summary>
        private void ChangeOrientationAfterDelay(GameDisplayMode mode, Action callback)
        {
            if (mode == GameDisplayMode.Portrait)
            {
                CoroutineScheduler.Instance.RunCoroutine(ChangeToPortraitOrientation(callback),
	                CoroutineScheduler.CoroutineGroupType.AppGroup);
            }
            else
            {
	            callback?.Invoke();
            }
        }
        
        /// <summary>
        /// Wraps ChangeOrientation so the scheduler receives an IEnumerator; the callback is passed
        /// through unchanged.
        /// </summary>
        private IEnumerator ChangeToPortraitOrientation(Action callback)
        {
            yield return ChangeOrientation(ScreenOrientation.Portrait, callback);
        }

        /// <summary>
        /// A scene load failure goes to OnSceneLoadError and restarts the application. This is
        /// unlike GDK errors, which map to a lobby return or a retry.
        /// </summary>
        private void LoadGame(IGameConfiguration game, ICoinDenomination denomination)
        {
            LoadScene("game/GameScene")
                .Then(Lambda(() => 
                {
                    OnSceneLoaded(game, denomination);
                }))
                .Fail(Lambda<Exception>(OnSceneLoadError));
        }

        /// <summary>
        /// The exception is not inspected, so every scene load failure produces the same generic
        /// error.
        /// </summary>
        private void OnSceneLoadError(Exception ex)
        {
            ThrowError(Error.GenericError.WithCallBack(ApplicationModel.RestartApplication));
        }
        
        /// <summary>
        /// Also the retry path: AttemptToRestartGame calls this directly, so a restart starts the
        /// game again in the scene already loaded, without reloading it.
        /// </summary>
        private void OnSceneLoaded(IGameConfiguration game, ICoinDenomination denomination)
        {
            GdkModel.StartGame(game, denomination)
                .Then(Lambda(OnStartComplete))
                .Fail(Lambda<Exception>(OnLoadGameError))
                .Progress(Lambda<float>(ReportDownloadProgress));
        }

        /// <summary>
        /// The handler is subscribed before CreateGame, so a status raised synchronously during
        /// CreateGame is still caught.
        /// </summary>
        private void OnStartComplete()
        {
            ReportLoadingType(LoadType.Lobby);
            GdkModel.LoadingStatusChanged += OnLoadingStatusChanged;
            GdkModel.CreateGame();
        }

        /// <summary>
        /// The handler removes itself, so only the first status after each CreateGame is acted on.
        /// </summary>
        private void OnLoadingStatusChanged(LoadingStatus status)
        {
            GdkModel.LoadingStatusChanged -= OnLoadingStatusChanged;
            ConsiderLoadingError(status);
        }

        /// <summary>
        /// Statuses other than Complete and RecoveryEntered dispatch nothing. In every case the
        /// flag ends up false, so an error suppresses only one dispatch. For example, a GDK error
        /// sets the flag; a later Complete then skips ToGame and clears the flag.
        /// </summary>
        private void ConsiderLoadingError(LoadingStatus status)
        {
            if (!_loaderHasError)
            {
                switch (status)
                {
                    case LoadingStatus.Complete:
                        Dispatch(StateMachineEvents.Triggers.ToGame, null);
                        break;
                    case LoadingStatus.RecoveryEntered:
                        Dispatch(StateMachineEvents.Triggers.GameRecoveryEntered, null);
                        break;
                }
            }

            _loaderHasError = false;
        }

        private void OnLoadGameError(Exception exception)
        {
            ProcessException(exception);
        }

        /// <summary>
        /// Raised by GdkModel while the presenter is enabled, independently of the StartGame
        /// promise chain.
        /// </summary>
        private void OnGameError(GdkError error)
        {
            ProcessException(error);
        }

        public BindableProperty<Sprite> GameLogo { get { return _gameLogo; } }
        public BindableProperty<Sprite> GameCharacter { get { return _gameCharacter; } }
        public BindableProperty<Sprite> Background { get { return _background; } }
        public BindableProperty<IList<FeatureInfo>> Features { get { return _features; } }

        /// <summary>
        /// Failures are logged here; the promise is returned as is, and callers chain only Then on
        /// it.
        /// </summary>
        private IPromise<Sprite> LoadSprite(string spritesheetName, string spriteName)
        {
            var promise = LoadAsset<Sprite>($"gametiles_texture/{spritesheetName}_{spriteName}");
            promise.Fail(error =>
            {
                Log.Error(this, $"Failed to load the logo: {error}");
            });

            return promise;
        }

        /// <summary>
        /// Builds the list synchronously with descriptions only and publishes it at once. The icon
        /// callbacks later modify this same list instance in place.
        /// </summary>
        private void LoadFeatures(string spritesheetName, ICollection<IGameFeature> features)
        {
            var info = new List<FeatureInfo>();

            foreach(var feature in features)
            {
                // FeatureInfo is assigned by value into the list below, so the icon set later in
                // the Then callback is written back to the entry at its index in the list.
                FeatureInfo featureInfo = default(FeatureInfo);
                featureInfo.info = feature.Description;
                // Captured per iteration, so each callback writes back to the slot its entry was
                // added at.
                var index = info.Count;
                info.Add(featureInfo);

                // For an integer IconName, D2 pads to two digits; sheet "Foo" with icon 7 gives
                // gametiles_texture/Foo_07.
                var path = $"gametiles_texture/{spritesheetName}_{feature.IconName:D2}";
                LoadAsset<Sprite>(path)
                    .Then(Lambda<Sprite>(sprite => { var entry = info[index]; entry.sprite = sprite; info[index] = entry; }))
                    .Fail(Lambda<Exception>(error => { Log.Error(this, $"Failed to load the feature icon: {error}"); }));
            }

            _features.Value = info;
        }

        /// <summary>
        /// The overloads send each registration to the map for its code type; because they are
        /// protected, subclasses can add mappings.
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
        /// The exception is tested against each wrapper type in turn. If it matches none, or its
        /// code yields no mapped Error, error stays null and an unhandled game error returns to the
        /// lobby.
        /// </summary>
        protected void ProcessException(Exception exception)
        {
            Error error = null;
            _loaderHasError = true;

            var loadingException = exception as LoadingException;
            if(loadingException != null)
            {
                _loadingErrorMap.ProcessException(loadingException.Error, out error);
            }

            var assetException = exception as AssetException;
            if (assetException != null)
            {
                _assetErrorMap.ProcessException(assetException.Error, out error);
            }

            var atlasException = exception as AtlasException;
            if (atlasException != null)
            {
                _atlasErrorMap.ProcessException(atlasException.Error, out error);
            }

            if (error != null)
            {
                ThrowError(error);
            }
            else
            {
                ThrowError(GameError.UnhandledGameError.WithCallBack(ReturnToLobby));
            }
        }

        /// <summary>
        /// A null code skips the lookup and falls through to the unhandled error that returns to
        /// the lobby.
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
                ThrowError(GameError.UnhandledGameError.WithCallBack(ReturnToLobby));
            }
        }

        /// <summary>
        /// Runs on every OnInitializeState, so registration repeats each time the state is entered.
        /// Several codes share one Error, and the callback picks the recovery: AttemptToRestartGame
        /// retries the GDK start, while ReturnToLobby leaves the game.
        /// </summary>
        private void RegisterErrors()
        {
            // (asset) level error management
            AddHandledError(GameAssetError.DeviceStorageFull, AssetError.DeviceStorageFull, AttemptToRestartGame);
            AddHandledError(GameAssetError.CorruptedZip, AssetError.CorruptedZip, ReturnToLobby);
            AddHandledError(GameAssetError.Unknown, GameError.UnhandledGameError, ReturnToLobby);

            // (loading) level error management
            AddHandledError(LoadingError.SelectGameFailed, GameError.SelectGameFailed, ReturnToLobby);
            AddHandledError(LoadingError.GameNotConfiguredCorrectly, GameError.GameNotConfiguredCorrectly, ReturnToLobby);
            AddHandledError(LoadingError.ProviderNotConfiguredCorrectly, GameError.ProviderNotConfiguredCorrectly, ReturnToLobby);

            // (atlas) level error management
            AddHandledError(AtlasError.GameRemoved, GameError.GameDoesntExist, ReturnToLobby);
            AddHandledError(AtlasError.GameManifestIsNotConfiguredForThisVersion, GameError.SelectGameFailed, ReturnToLobby);
            AddHandledError(AtlasError.GameConfigurationIsNotValid, GameError.SelectGameFailed, ReturnToLobby);

            // (gdk) level error management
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
        /// Retries only GdkModel.StartGame, not the scene load or the sprite loads. It clears the
        /// error flag first, so the next loading status can dispatch again.
        /// </summary>
        protected virtual void AttemptToRestartGame()
        {
            if (_currentGamePayload != null)
            {
                _loaderHasError = false;
                OnSceneLoaded(_currentGamePayload.GameConfiguration, _currentGamePayload.CoinDenomination);
            }
            else
            {
                ReturnToLobby();
            }
        }

        /// <summary>
        /// Unlike the game and recovery dispatches, no payload argument is passed here.
        /// </summary>
        protected virtual void ReturnToLobby()
        {
            Dispatch(StateMachineEvents.Triggers.ToLobby);
        }
    }
}
