/*
 * Runs the startup loader's hand-off to the lobby. It disables both showcases, preloads the tiles
 * of the category the player will not land in, and hides that showcase. It then switches the game
 * model to the landing category and waits for its tiles. Once they load, the loader is hidden and,
 * after a fixed wait, the curtains open, the intro camera plays and the showcase is shown; unused
 * assets are unloaded before Complete. CurrentCarouselLoadingData carries the step in progress
 * between these callbacks.
 */
using System;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Utilities;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.View.Lobby;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
    /// <summary>
    /// 	Startup Loader link to lobby at start
    /// 	=> Preload game show Carousel to CashManShowCase
    /// 	=> Active the loading instance to view content in game model
    /// 	=>	Use TransitionSnapshot to replace the current loader presenter by a snapshot then apply an Hide on the 
    /// 		CashManShowCase behaviour then destroy the snapshot.
    /// 		At the end the loading content.
    /// </summary>
    public class TransitionLoaderToLobby : TransitionSnapShot
    {
        /// <summary>
        /// Instance name of the curtain object looked up under _toContainer; the object is
        /// destroyed once the carousel has been shown.
        /// </summary>
        private const string CurtainsInstanceName = "View_Lobby3DCurtainOpen(Clone)";

        CarouselLoadingData _defaultLobbyLoadData;
        CarouselLoadingData _highLimitRoomLoadData;
        CashManShowCaseBehaviour _showCaseBehaviour;
        private TransitionCarouselContainer _transitionCarouselContainer = new TransitionCarouselContainer();
        private GameObject _view_Lobby3DCurtainOpen;
        private CameraAnimation _cameraAnimationEvents;
        /// <summary>
        /// True when the category at ExecuteLogic was the high limit room; it decides which
        /// category is preloaded and which one the player lands in.
        /// </summary>
        bool _returnedToHighLimitRoom;

        public TransitionLoaderToLobby()
        {
        }

        /// <summary>
        /// Replaced by PreloadTiles and LoadTiles. OnTilesPreloaded reads it before LoadTiles
        /// replaces it, so the right preload handler is unsubscribed.
        /// </summary>
        private CarouselLoadingData CurrentCarouselLoadingData { get; set; }

        private GameShowCasePresenter CurrentLoadingCarouselPresenter
        {
            get { return CurrentCarouselLoadingData.ShowCasePresenter; }
        }

        /// <summary>
        /// This and AssetModel are resolved from the Locator on every access rather than cached.
        /// </summary>
        private ICashmanGameModel GameModel
        {
            get { return Locator.Get<ICashmanGameModel>(); }
        }

        private IAssetModel AssetModel
        {
            get { return Locator.Get<IAssetModel>(); }
        }

        void Init()
        {
            _transitionCarouselContainer.Initialize(_toContainer);

            // The curtain child must exist, because a null result from Find is dereferenced
            // straight away.
            _view_Lobby3DCurtainOpen = _toContainer.transform.Find(CurtainsInstanceName).gameObject;
            _cameraAnimationEvents = Camera3D.GetComponentInParent<CameraAnimation>();

            // Each record pairs a category with its presenter, the handler for its preload event
            // and the intro camera trigger played when the player lands there.
            _defaultLobbyLoadData = new CarouselLoadingData(GameCategory.Lobby,
                _transitionCarouselContainer.DefaultLobbyShowCasePresenter,
                OnDefaultLobbyTilesPreloaded,
                CameraAnimation.Triggers.LobbyIntro);
            _highLimitRoomLoadData = new CarouselLoadingData(GameCategory.HighLimitRoom,
                _transitionCarouselContainer.HiLimitRoomShowCasePresenter,
                OnHighLimitRoomTilesPreloaded,
                CameraAnimation.Triggers.HighRollerIntro);


        }

        public override void ExecuteLogic()
        {
            Init();

            _returnedToHighLimitRoom = GameModel.CurrentGameCategory == GameCategory.HighLimitRoom;
            // Cleared, so that the category LoadTiles sets is a change even back from a game.
            GameModel.ChangeCurrentCategory(GameCategory.Unknown);

            _transitionCarouselContainer.DefaultLobbyShowCasePresenter.ShowCaseBehaviour.SetEnabled(false);
            _transitionCarouselContainer.HiLimitRoomShowCasePresenter.ShowCaseBehaviour.SetEnabled(false);

            AddView();

            if (_returnedToHighLimitRoom)
            {
                // if the player come from the hi limit room, it means that its not the first time he plays
                // as a result :
                // - he has already loaded the default lobby data
                // - He can access to the hi limit room content

                _transitionCarouselContainer.DefaultLobbyShowCasePresenter.ShowCaseBehaviour.SetAnimation(4);
                EnableHighLimitRoomNavigation();
            }

            // The preloaded category is the opposite of the landing one. A fresh start preloads
            // the high limit room and lands in the lobby; a return from the high limit room
            // preloads the lobby and lands back there.
            CarouselLoadingData commandToExecute = !_returnedToHighLimitRoom
                ? _highLimitRoomLoadData
                : _defaultLobbyLoadData;

            PreloadTiles(commandToExecute);
        }

        /// <summary>
        /// The record's own preload handler is subscribed before the presenter is asked to preload,
        /// so the completion event reaches the matching OnDefaultLobbyTilesPreloaded or
        /// OnHighLimitRoomTilesPreloaded.
        /// </summary>
        void PreloadTiles(CarouselLoadingData command)
        {
            CurrentCarouselLoadingData = command;
            CurrentLoadingCarouselPresenter.OnGameShowTilesLoadingComplete += command.OnPreloadComplete;
            CurrentLoadingCarouselPresenter.PreloadTiles();
        }

        /// <summary>
        /// Runs after the preload of the non-landing category. The showcase is disabled once its
        /// hide finishes, and loading moves on to nextCommand.
        /// </summary>
        void OnTilesPreloaded(CashManShowCaseBehaviour showCaseBehaviour, CarouselLoadingData nextCommand)
        {
            CurrentLoadingCarouselPresenter.OnGameShowTilesLoadingComplete -= CurrentCarouselLoadingData.OnPreloadComplete;
            showCaseBehaviour.Hide(() => { showCaseBehaviour.SetEnabled(false); }, true);
            LoadTiles(nextCommand);
        }

        /// <summary>
        /// Each handler passes on the other category's record; for example, the high limit room
        /// preload finishing continues with the default lobby record.
        /// </summary>
        void OnDefaultLobbyTilesPreloaded(CashManShowCaseBehaviour showCaseBehaviour)
        {
            OnTilesPreloaded(showCaseBehaviour, _highLimitRoomLoadData);
        }

        void OnHighLimitRoomTilesPreloaded(CashManShowCaseBehaviour showCaseBehaviour)
        {
            OnTilesPreloaded(showCaseBehaviour, _defaultLobbyLoadData);
        }

        /// <summary>
        /// Starts no load itself: it switches the game model to the record's category and waits for
        /// the presenter's loading-complete event, which OnTilesLoaded handles.
        /// </summary>
        void LoadTiles(CarouselLoadingData command)
        {
            CurrentCarouselLoadingData = command;
            GameModel.ChangeCurrentCategory(command.Category);
            CurrentLoadingCarouselPresenter.OnGameShowTilesLoadingComplete += OnTilesLoaded;
        }

        /// <summary>
        /// Fixed wait of 8 seconds between the tiles loading and the curtains opening.
        /// </summary>
        private float AtlasBindingTime
        {
            get
            {
                return 8f;
            }
        }

        /// <summary>
        /// Hands over from the loader. The loader container is hidden, this handler unsubscribes
        /// itself so it runs once, and the loaded showcase is kept for OnTriggerCarouselAnimation.
        /// </summary>
        void OnTilesLoaded(CashManShowCaseBehaviour showCaseBehaviour)
        {
            _fromContainer.SetActive(false);

            CurrentLoadingCarouselPresenter.OnGameShowTilesLoadingComplete -= OnTilesLoaded;

            _showCaseBehaviour = showCaseBehaviour;
            _showCaseBehaviour.UpdateStatus(true);

            // After the wait, opening the curtains leads to the camera intro of the record current
            // at that moment, which is the landing category.
            SingletonBehaviour<CoroutineScheduler>.Instance.StartCoroutine(CoroutineScheduler.ExecuteAfterSeconds(AtlasBindingTime, () =>
            {
                OpenCurtains(() => OnTriggerCameraAnimation(CurrentCarouselLoadingData.CameraAnimationTrigger));
            }));
        }

        /// <summary>
        /// On a return to the high limit room, the enabled lobby button's container is shown and
        /// the high-roller one hidden; FindObjectOfType must find a NavigationView.
        /// </summary>
        void EnableHighLimitRoomNavigation()
        {
            NavigationView navigationView = FindObjectOfType<NavigationView>();
            navigationView.HighRollerButtonContainer.SetActive(false);
            navigationView.LobbyButtonContainer.SetActive(true);
            navigationView.LobbyButton.interactable = true;
        }

        /// <summary>
        /// Only when the curtain object is present, triggerAnimation is added to the view's
        /// TriggerAnimation event and the curtain animator is enabled, so the camera step waits for
        /// that event.
        /// </summary>
        void OpenCurtains(Action triggerAnimation)
        {
            if (_view_Lobby3DCurtainOpen != null)
            {
                LobbyCurtainOpenView lobby3DCurtainOpenView = _view_Lobby3DCurtainOpen.GetComponent<LobbyCurtainOpenView>();
                lobby3DCurtainOpenView.TriggerAnimation += triggerAnimation;
                lobby3DCurtainOpenView.Animator.enabled = true;
            }
        }

        void OnTriggerCameraAnimation(CameraAnimation.Triggers trigger)
        {
            _cameraAnimationEvents.SetAnimationTriggerAndEvent(trigger, OnTriggerCarouselAnimation);
        }

        void OnTriggerCarouselAnimation()
        {
            _showCaseBehaviour.Show(OnCarouselComplete, false, false);
        }

        void OnCarouselComplete()
        {
            if (_view_Lobby3DCurtainOpen != null)
            {
                UnityEngine.Object.Destroy(_view_Lobby3DCurtainOpen);
            }
            // Complete is called only after the unload finishes.
            AssetModel.UnloadUnusedAssets().Then(() =>
            {
                Log.Debug("TransitionLoaderToLobby", "UnloadUnusedAssets");
                Complete();
            });
        }
        /// <summary>
        /// Immutable record for one category's loading step, built in Init.
        /// </summary>
        class CarouselLoadingData
        {
            readonly GameCategory _category;
            private readonly GameShowCasePresenter _showCasePresenter;
            private readonly Action<CashManShowCaseBehaviour> _onPreloadComplete;
            private readonly CameraAnimation.Triggers _cameraAnimationTrigger;

            public CarouselLoadingData(GameCategory category, GameShowCasePresenter showCasePresenter,
                Action<CashManShowCaseBehaviour> onPreloadComplete, CameraAnimation.Triggers cameraAnimationTrigger)
            {
                _category = category;
                _showCasePresenter = showCasePresenter;
                _onPreloadComplete = onPreloadComplete;
                _cameraAnimationTrigger = cameraAnimationTrigger;
            }

            public GameCategory Category
            {
                get { return _category; }
            }

            public GameShowCasePresenter ShowCasePresenter
            {
                get { return _showCasePresenter; }
            }

            public Action<CashManShowCaseBehaviour> OnPreloadComplete
            {
                get { return _onPreloadComplete; }
            }

            public CameraAnimation.Triggers CameraAnimationTrigger
            {
                get { return _cameraAnimationTrigger; }
            }
        }
    }
}
