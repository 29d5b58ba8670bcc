/*
 * Switches the scene between the lobby and the high-limit room whenever the shared GameModel's
 * current category changes, whether the change comes from GoToHighRollerFromLobby,
 * GoToLobbyFromHighRoller or any other caller of ChangeCategory. OnGameCategoryChanged disables
 * input, shows the destination carousel and starts the camera transition. The carousel's
 * start-animation event and the camera's finish callback each set a completion flag and call
 * CallAnimationCallBack. That method restores input and raises AnimationComplete once neither
 * animation is still running. Both flags are cleared at the start of every transition, and each
 * carousel presenter is looked up by scene object name and then cached.
 */
using System;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class NavigationPresenter : PresenterBehaviour
    {
        #region private fields

        /// <summary>
        /// Filled lazily by the CameraAnimation property; while no object named
        /// "CashLobbyAnimation" exists it stays null and every access searches the scene again.
        /// </summary>
        private CameraAnimation _cameraAnimation = null;
        /// <summary>
        /// Last lobby or high-limit category acted on; a change notification for this same category
        /// is ignored, so a running transition is not restarted.
        /// </summary>
        private GameCategory _currentCategory = GameCategory.Lobby;
        /// <summary>
        /// The carousel whose start animation the current transition waits for.
        /// </summary>
        private GameShowCasePresenter _currentCarouselPresenter = null;
        private GameShowCasePresenter _lobbyCarouselPresenter = null;
        private GameShowCasePresenter _hiRollerCarouselPresenter = null;

        /// <summary>
        /// Only consulted when no current carousel is referenced; otherwise
        /// CarouselAnimationIsComplete asks the carousel's behaviour directly.
        /// </summary>
        private bool _carouselAnimationIsComplete = false;
        private bool _cameraAnimationIsComplete = false;

        #endregion

        #region private properties

        private GameModel GameModel { get { return Locator.Get<GameModel>(); } }

        private CameraAnimation CameraAnimation
        {
            get
            { 
                if (_cameraAnimation == null)
                {
                    var camera = GameObject.Find("CashLobbyAnimation");
                    if (camera != null)
                    {
                        _cameraAnimation = camera.GetComponent<CameraAnimation>();
                    }
                }
                return _cameraAnimation;
            }
        }

        /// <summary>
        /// Prefers the live AnimationInProgress of the current carousel over the stored flag, so a
        /// carousel that already stopped counts as complete even before its event arrives.
        /// </summary>
        private bool CarouselAnimationIsComplete
        {
            get
            {
                if (_currentCarouselPresenter == null)
                {
                    return _carouselAnimationIsComplete;
                }
                return !_currentCarouselPresenter.ShowCaseBehaviour.AnimationInProgress;
            }
        }

        /// <summary>
        /// Example: camera present, carousel finished, camera still moving gives true; with no
        /// camera the camera flag is ignored entirely.
        /// </summary>
        private bool AnimationInProgress
        {
            get
            {
                if (CameraAnimation == null)
                {
                    return !CarouselAnimationIsComplete;
                }
                return !CarouselAnimationIsComplete || !_cameraAnimationIsComplete;
            }
        }

        #endregion

        #region public events

        /// <summary>
        /// Subscribers may remove themselves while it is being raised, as LobbyPresenter's one-shot
        /// handler does.
        /// </summary>
        public event Action<bool> AnimationComplete;

        #endregion

        #region unity

        private void Start()
        {
            Reset();
        }

        /// <summary>
        /// Clears both flags so a new transition waits for fresh completions rather than reusing
        /// the previous transition's.
        /// </summary>
        private void Reset()
        {
            _carouselAnimationIsComplete = false;
            _cameraAnimationIsComplete = false;
        }

        /// <summary>
        /// Each call adds one handler; OnGameShowStartAnimationComplete removes it after the first
        /// completion, so handlers do not pile up across transitions.
        /// </summary>
        private void SetCurrentCarouselReference(bool isLobby)
        {
            Reset();
            _currentCarouselPresenter = GetCarousel(isLobby);
            _currentCarouselPresenter.OnGameShowStartAnimationComplete += OnGameShowStartAnimationComplete;
        }

        /// <summary>
        /// Example: the first GetCarousel(true) finds "View_Carousel_Lobby(Clone)" and caches it,
        /// and later calls skip the scene search; a failed search returns null and caches nothing,
        /// so the next call searches again.
        /// </summary>
        private GameShowCasePresenter GetCarousel(bool isLobby)
        {
            if (isLobby && _lobbyCarouselPresenter != null)
            {
                return _lobbyCarouselPresenter;
            }
            if (!isLobby && _hiRollerCarouselPresenter != null)
            {
                return _hiRollerCarouselPresenter;
            }
            var name = isLobby ? "View_Carousel_Lobby(Clone)" : "View_Carousel_HiRoller(Clone)";
            var carouselGameObject = GameObject.Find(name);
            if (carouselGameObject == null)
            {
                return null;
            }
            var presenter = carouselGameObject.GetComponent<GameShowCasePresenter>();
            if (isLobby)
            {
                _lobbyCarouselPresenter = presenter;
            }
            else
            {
                _hiRollerCarouselPresenter = presenter;
            }
            return presenter;
        }

        /// <summary>
        /// A model category other than lobby or high-limit room leaves the previous value in place;
        /// the subscription made here is removed in OnDisable.
        /// </summary>
        private void OnEnable()
        {
            if (IsSupportedCategory(GameModel.CurrentCategory.Value))
            {
                _currentCategory = GameModel.CurrentCategory.Value;
            }
            GameModel.CurrentCategory.OnChange += OnGameCategoryChanged;
        }

        private void OnDisable()
        {
            GameModel.CurrentCategory.OnChange -= OnGameCategoryChanged;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Only requests the change; the transition runs when the model raises OnChange into
        /// OnGameCategoryChanged.
        /// </summary>
        public void GoToHighRollerFromLobby()
        {
            GameModel.ChangeCategory(GameCategory.HighLimitRoom);
        }

        public void GoToLobbyFromHighRoller()
        {
            GameModel.ChangeCategory(GameCategory.Lobby);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Example: current Lobby, new HighLimitRoom gives location "HighLimitRoom", trigger
        /// LobbyToHighRoller and isLobby false, so the high-roller carousel is shown and the lobby
        /// carousel is hidden when the camera finishes.
        /// </summary>
        private void OnGameCategoryChanged(GameCategory newCategory)
        {
            if (!IsSupportedCategory(newCategory) || _currentCategory == newCategory)
            {
                return;
            }
            // Recorded before any animation starts, so a repeated notification during the
            // transition returns early.
            _currentCategory = newCategory;
            var location = "";
            CameraAnimation.Triggers animationTrigger;
            var isLobby = false;
            switch (_currentCategory)
            {
                case GameCategory.HighLimitRoom:
                    location = "HighLimitRoom";
                    animationTrigger = CameraAnimation.Triggers.LobbyToHighRoller;
                    isLobby = false;
                    break;
                case GameCategory.Lobby:
                    location = "Lobby";
                    animationTrigger = CameraAnimation.Triggers.HighRollerToLobby;
                    isLobby = true;
                    break;
                // Needed so animationTrigger is definitely assigned below.
                default:
                    return;
            }
            // Input stays disabled until CallAnimationCallBack re-enables it. If there is no
            // CameraAnimation, the carousel's start animation alone re-enables it.
            ApplicationModel.DisableInput();
            ApplicationModel.ChangeLocation(location);
            SetCurrentCarouselReference(isLobby);
            // The destination carousel becomes visible before the camera moves.
            GetCarousel(isLobby).ShowCaseBehaviour.gameObject.SetActive(true);
            if (CameraAnimation != null)
            {
                _cameraAnimation.SetAnimationTriggerAndEvent(animationTrigger, () =>
                {
                    _cameraAnimationIsComplete = true;
                    // The source carousel is hidden only once the camera has arrived; with no
                    // camera it stays active.
                    GetCarousel(!isLobby).ShowCaseBehaviour.gameObject.SetActive(false);
                    CallAnimationCallBack();
                });
            }
        }

        private bool IsSupportedCategory(GameCategory category)
        {
            return category == GameCategory.HighLimitRoom || category == GameCategory.Lobby;
        }

        /// <summary>
        /// Removes itself, so it handles one start animation per transition.
        /// </summary>
        private void OnGameShowStartAnimationComplete(CashManShowCaseBehaviour showCaseBehaviour)
        {
            _carouselAnimationIsComplete = true;
            _currentCarouselPresenter.OnGameShowStartAnimationComplete -= OnGameShowStartAnimationComplete;
            CallAnimationCallBack();
        }

        private void CallAnimationCallBack()
        {
            // AnimationInProgress waits for the camera only when there is one; input comes back
            // whether or not anyone listens. The argument is true when the destination is the lobby.
            if (AnimationInProgress)
            {
                return;
            }
            ApplicationModel.EnableInput();
            AnimationComplete?.Invoke(GameModel.CurrentCategory.Value == GameCategory.Lobby);
        }

        public void GoToCashmanRewardsPopup()
        {
            Dispatch(StateMachineEvents.Triggers.OpenCashmanRewardsPopup);
        }

        #endregion
    }
}
