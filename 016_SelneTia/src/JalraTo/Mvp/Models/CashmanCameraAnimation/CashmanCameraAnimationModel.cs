/*
 * Plays and tracks the camera move and carousel intro when the game category switches between the
 * lobby and the high-limit room, and reports when both have finished. While enabled, it listens to
 * the game model's category changes. On a supported change it blocks the actions queue and input,
 * changes location, resets the completion flags, hooks the target room's carousel presenter and
 * triggers the camera with a completion callback. Each completion path (carousel event, missing
 * carousel, camera event) ends in CallAnimationCallBack, which finishes the transition once
 * nothing is still animating. Scene objects are looked up by name and cached.
 */
using System;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Presenters;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Crms;
using SelneTia.Framework.Mvp.Models.Faye;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.Framework.Mvp.Models.Game.Data;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.CashmanCameraAnimation
{
    public class CashmanCameraAnimationModel : Model, ICashmanCameraAnimationModel
    {
        /// <summary>
        /// Raised with the game model's current category once the transition's animations have
        /// finished; input and the actions-queue flag are restored in the same block, which runs
        /// only when this event has a subscriber.
        /// </summary>
        public event Action<GameCategory> OnAnimationComplete; //final result to control the play GUI

        private bool _isEnabled;

        /// <summary>
        /// Setter only: enabling seeds the current room, resets the flags through Start and
        /// subscribes to category changes, while disabling unsubscribes.
        /// </summary>
        public bool IsEnabled { set
            {
                _isEnabled = value;
                if (_isEnabled) {

                    //working in lobby only - check if we're in real one
                    if (IsSupportedCategory(GameModel.CurrentGameCategory))
                    {
                        // Seeding here means a later change event naming the room already shown is
                        // ignored. When the current category is neither room, the previous value
                        // stays, which is Lobby before any change.
                        _currentCategory = GameModel.CurrentGameCategory;
                    }
                
                    //make sure we always start untriggered
                    Start();
                    GameModel.CurrentCategory.OnChange += OnGameCategoryChanged;
                }
                else {
                    GameModel.CurrentCategory.OnChange -= OnGameCategoryChanged;
                }
            }
        }

        private bool _cameraAnimationIsComplete;
        /// <summary>
        /// Starting at Lobby means that, before any seeding or change, a Lobby event is ignored and
        /// only HighLimit starts a transition.
        /// </summary>
        private GameCategory _currentCategory = GameCategory.Lobby;
        public bool CameraAnimationIsComplete { get { return _cameraAnimationIsComplete; } }

        private CameraAnimation _cameraAnimation;
        /// <summary>
        /// Searches for the object named "CashLobbyAnimation" until it is found, then caches its
        /// CameraAnimation component. A null result makes ResetAnimation and AnimationInProgress
        /// leave the camera out of the transition.
        /// </summary>
        private CameraAnimation CameraAnimation
        {
            get { //late hooking as the scene might not be loaded at this point
                if (_cameraAnimation == null) {
                    var gameObject = GameObject.Find("CashLobbyAnimation");
                    if (gameObject != null) {
                        _cameraAnimation = gameObject.GetComponent<CameraAnimation>();
                    }
                }
                return _cameraAnimation;
            }

        }
        private bool _carouselAnimationIsComplete;

        /// <summary>
        /// While a carousel presenter is hooked, completion is read live from its behaviour's
        /// AnimationInProgress; the stored flag is used only when no presenter was found.
        /// </summary>
        private bool CarouselAnimationIsComplete
        {
            get
            {
                return _currentCarouselPresenter == null
                    ? _carouselAnimationIsComplete
                    : !_currentCarouselPresenter.ShowCaseBehaviour.AnimationInProgress;
            }

        }

        /// <summary>
        /// Example: with a camera object, a finished carousel and _cameraAnimationIsComplete false,
        /// this is true and the callback keeps waiting; with no camera object only the carousel
        /// counts.
        /// </summary>
        private bool AnimationInProgress
        {
            get
            {
                return CameraAnimation == null
                    ? !CarouselAnimationIsComplete
                    : (!CarouselAnimationIsComplete || !_cameraAnimationIsComplete);
            }
        }
      
        private ICashmanGameModel GameModel { get { return Get<ICashmanGameModel>(); } }
        private IApplicationModel ApplicationModel { get { return Get<IApplicationModel>(); } }
        private ICrmModel CrmModel { get { return Get<ICrmModel>(); } }
        public IApplicationFlowModel ApplicationFlowModel { get { return Get<IApplicationFlowModel>(); } }
        public IFayeModel FayeModel { get { return Get<IFayeModel>(); } }
        public ActionsModel ActionsModel { get { return Get<ActionsModel>(); } }
      

        /// <summary>
        /// The camera flag starts true so that, until a transition resets it, a callback is never
        /// held back waiting for a camera event.
        /// </summary>
        private void Start()
        {
            _carouselAnimationIsComplete = false;
            _cameraAnimationIsComplete = true; //could be disabled
        }

        private void ResetAnimation()
        {
            _carouselAnimationIsComplete = false;
            // The carousel flag drops, and the camera flag drops only when a camera animation is
            // present, so the callback waits for the carousel event and, when present, the camera event.
            _cameraAnimationIsComplete = CameraAnimation == null;
        }

        private GameShowCasePresenter _currentCarouselPresenter;
        private GameShowCasePresenter _lobbyCarouselPresenter;
        private GameShowCasePresenter _hiRollerCarouselPresenter;

        /// <summary>
        /// Returns the cached presenter for the requested room, or finds the carousel clone by
        /// name, caches its GameShowCasePresenter and returns it. When the object or its component
        /// is missing, the result is null, the cache stays empty and the next call searches again.
        /// </summary>
        private GameShowCasePresenter GetCarousel(bool isLobby)
        {
            if (isLobby && _lobbyCarouselPresenter != null )
            {
                return _lobbyCarouselPresenter;
            } 
            else if (!isLobby && _hiRollerCarouselPresenter != null)
            {
                return _hiRollerCarouselPresenter;
            }
            
            string targetCarousel = isLobby ? "View_Carousel_Lobby(Clone)" : "View_Carousel_HiRoller(Clone)";
            
            var carousel = GameObject.Find(targetCarousel);
            if (carousel == null)
            {
                return null;
            }
            
            GameShowCasePresenter carouselPresenter = carousel.GetComponent<GameShowCasePresenter>();
            if (isLobby)
            {
                _lobbyCarouselPresenter = carouselPresenter;

            }
            else
            {
                _hiRollerCarouselPresenter = carouselPresenter;
                
            }
            
            return carouselPresenter;
           
        }
        
        /// <summary>
        /// Only these two categories take part in transitions; every other category change is
        /// ignored.
        /// </summary>
        private bool IsSupportedCategory(GameCategory category) {
            return category == GameCategory.Lobby || category == GameCategory.HighLimit;
        }

        /// <summary>
        /// Target room of the latest transition; CameraAnimationTriggerEvent uses its opposite to
        /// find the carousel being left.
        /// </summary>
        private bool isLobbyLocation = false;

        /// <summary>
        /// Flags are reset before the new presenter is hooked so results from an earlier transition
        /// cannot complete this one.
        /// </summary>
        private void SetCurrentCarouselReference(bool isLobby)
        {
            ResetAnimation();
            _currentCarouselPresenter = GetCarousel(isLobby);
            // When the carousel for the target room is not in the scene, GetCarousel returns null
            // and the carousel counts as done.
            if (_currentCarouselPresenter == null)
            {
                _carouselAnimationIsComplete = true;
                // This early callback finishes the transition only when no camera object exists;
                // otherwise ResetAnimation has set the camera flag false and the camera event
                // still has to arrive.
                CallAnimationCallBack();
                return;
            }
            // Removed again in OnGameShowStartAnimationComplete, so each transition gets at most
            // one carousel completion.
            _currentCarouselPresenter.OnGameShowStartAnimationComplete += OnGameShowStartAnimationComplete;
        }
        
        /// <summary>
        /// One-shot handler: marks the carousel done, unsubscribes from the presenter it was
        /// attached to, then tries to finish.
        /// </summary>
        private void OnGameShowStartAnimationComplete(CashManShowCaseBehaviour showCaseBehaviour)
        {
            _carouselAnimationIsComplete = true;
            _currentCarouselPresenter.OnGameShowStartAnimationComplete -= OnGameShowStartAnimationComplete;
            CallAnimationCallBack();
        }

        /// <summary>
        /// Example: with _currentCategory Lobby, a HighLimit event selects location
        /// "HighLimitRoom", trigger LobbyToHighRoller and isLobbyLocation false, then starts the
        /// transition below.
        /// </summary>
        private void OnGameCategoryChanged(ICategory category) {
            
            var incomingCategory =  category.Name;
            
            UnityEngine.Debug.LogWarning("OnGameCategoryChanged " + incomingCategory);
           
            //just ignore anyting else than Lobby or HL
            if (!IsSupportedCategory(incomingCategory) || _currentCategory == incomingCategory) {
                return;
            }
            
            
            _currentCategory = incomingCategory;
            
            
            string newLocation;
            
            
            CameraAnimation.Triggers triggerHash;
            
            switch (_currentCategory)
            {
                case GameCategory.HighLimit:
                    newLocation = "HighLimitRoom";
                    triggerHash = CameraAnimation.Triggers.LobbyToHighRoller;
                    isLobbyLocation = false;
                    break;
                
                case GameCategory.Lobby:
                    newLocation = "Lobby";
                    triggerHash = CameraAnimation.Triggers.HighRollerToLobby;
                    isLobbyLocation = true;
                    break;
                // Not reached after the supported-category check, but needed so newLocation and
                // triggerHash are definitely assigned.
                default:
                    return;
                
            }
            
            // Queue and input are blocked before the location changes; they are released only in
            // CallAnimationCallBack once the animations end.
            ActionsModel.SetDisabledFlag(ActionsQueueDisabledFlag.CameraTransitioning);
            ApplicationModel.DisableInput();
            ApplicationModel.ChangeLocation(newLocation);
            SetCurrentCarouselReference(isLobbyLocation);
            // Reading the property retries the scene lookup; the cached field it fills is then
            // used for the trigger.
            if (CameraAnimation != null) {
                _cameraAnimation.SetAnimationTriggerAndEvent(triggerHash, CameraAnimationTriggerEvent);
            }
           
        }

        /// <summary>
        /// Camera completion: marks the camera done, turns off the display of the room being left
        /// (the carousel opposite isLobbyLocation), then tries to finish.
        /// </summary>
        private void CameraAnimationTriggerEvent() {
            _cameraAnimationIsComplete = true;       
            //Disable the current display mesh as the carousel
            var oldCarousel = GetCarousel(!isLobbyLocation);
            oldCarousel.ShowCaseBehaviour.SetEnabled(false); //disable the old one
            CallAnimationCallBack();
        }

        /// <summary>
        /// Finishes only when AnimationInProgress is false and the camera flag is also true; the
        /// second check still applies when no camera object exists, where AnimationInProgress looks
        /// at the carousel alone.
        /// </summary>
        private void CallAnimationCallBack() {
            //wait for the animations to be complete
            if (!AnimationInProgress) {
                if (_cameraAnimationIsComplete) {
                    if (OnAnimationComplete != null) {
                        // Order inside: input comes back before the event is raised, then the
                        // queue flag is cleared and the lobby is marked ready for input.
                        ApplicationModel.EnableInput();
                        OnAnimationComplete(GameModel.CurrentGameCategory);
                        ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.CameraTransitioning);
                        this.ApplicationFlowModel.LobbyReadyForUserInput(true);
                   
                    }
                }

            }

        }

    }
}
