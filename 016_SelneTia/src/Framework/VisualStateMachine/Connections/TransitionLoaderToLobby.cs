/*
 * Brings the lobby in after loading. It first records whether the player was in the high-limit
 * room, resets the category and adds the views. It then subscribes to the tile-loaded event of the
 * matching carousel and switches the category. When tiles arrive, the source container is hidden
 * and the 3D curtain's animator is enabled. The curtain's TriggerAnimation event starts the camera
 * intro, and the camera's callback runs the carousel show-in. Its final callback destroys the
 * curtain, unloads unused assets and completes.
 */
using System;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.CashmanRewards.Views;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.View.Lobby;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Games;
using UnityEngine;
using UnityEngine.UI;


using CameraAnimation = SelneTia.JalraTo.Views.CameraAnimation;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionLoaderToLobby : TransitionSnapShot
    {
        /// <summary>
        /// Cloned instance names looked up under the target container.
        /// </summary>
        private const string LobbyInstanceName = "View_Carousel_Lobby(Clone)";
        private const string HiRollerInstanceName = "View_Carousel_HiRoller(Clone)";
        private const string CurtainsInstanceName = "View_Lobby3DCurtainOpen(Clone)";

        private GameObject _transitionFrom;

        private GameObject _view_Lobby3DCurtainOpen;
        private GameShowCasePresenter _carouselPresenter;
        private CashManShowCaseBehaviour _showCaseBehaviour;
        private CameraAnimation _cameraAnimationEvents;
        private bool _returnedToHighLimitRoom;

        private GameModel GameModel { get { return Locator.Get<GameModel>(); } }
        private AssetModel AssetModel { get { return Locator.Get<AssetModel>(); } }


        public override void ExecuteLogic()
        {
            _transitionFrom = _fromContainer;
            _view_Lobby3DCurtainOpen = _toContainer.transform.FindChild(CurtainsInstanceName).gameObject;

            _cameraAnimationEvents = Camera3D.GetComponentInParent<CameraAnimation>();

            // Read before the reset below, because after that reset the category is always
            // Unknown.
            _returnedToHighLimitRoom = GameModel.CurrentCategory.Value == SelneTia.CyleBex.DataContracts.GameCategory.HighLimit;

            // The category stays Unknown through AddView and is only set to HighLimit or Lobby
            // inside LoadTiles, after the tile-loaded handler is attached.
            GameModel.ChangeCategory(SelneTia.CyleBex.DataContracts.GameCategory.Unknown);

            AddView();

            // On a return to the high-limit room, the lobby carousel's tiles are reset and it is
            // shown with no callback. The navigation bar then shows the lobby button instead of
            // the high-roller one. The tiles that are awaited and animated come from the
            // high-roller carousel.
            if (_returnedToHighLimitRoom)
            {
                var lobbyView = _toContainer.transform.FindChild(LobbyInstanceName).gameObject;
                var gameShowCase = lobbyView.GetComponent<GameShowCaseLobbyPresenter>();
                gameShowCase.ResetTilePositions();
                _showCaseBehaviour = gameShowCase.ShowCaseBehaviour;
                _showCaseBehaviour.Show(null, false, false);
                EnableHighLimitRoomNavigation();
                LoadTiles<GameShowCaseHiRollerPresenter>(HiRollerInstanceName, SelneTia.CyleBex.DataContracts.GameCategory.HighLimit, OnHighLimitRoomTilesLoaded);
            }
            else
            {
                LoadTiles<GameShowCaseLobbyPresenter>(LobbyInstanceName, SelneTia.CyleBex.DataContracts.GameCategory.Lobby, OnLobbyTilesLoaded);
            }
        }

        /// <summary>
        /// T chooses which presenter component is taken from the named carousel. The handler is
        /// attached before ChangeCategory, so an event raised during that call is still received.
        /// </summary>
        private void LoadTiles<T>(string carouselName, SelneTia.CyleBex.DataContracts.GameCategory category, Action<CashManShowCaseBehaviour> onComplete) where T : GameShowCasePresenter
        {
            var carousel = _toContainer.transform.FindChild(carouselName).gameObject;
            _carouselPresenter = carousel.GetComponent<T>();
            _carouselPresenter.OnGameShowTilesLoadingComplete += onComplete;
            GameModel.ChangeCategory(category);
        }

        private void OnLobbyTilesLoaded(CashManShowCaseBehaviour showCaseBehaviour)
        {
            OnTilesLoaded(showCaseBehaviour, CameraAnimation.Triggers.LobbyIntro, OnLobbyTilesLoaded);
        }

        private void OnHighLimitRoomTilesLoaded(CashManShowCaseBehaviour showCaseBehaviour)
        {
            OnTilesLoaded(showCaseBehaviour, CameraAnimation.Triggers.HighRollerIntro, OnHighLimitRoomTilesLoaded);
        }

        /// <summary>
        /// Shared by both tile handlers. Each passes itself so its subscription is removed, and a
        /// later tile load does not run the sequence again.
        /// </summary>
        private void OnTilesLoaded(CashManShowCaseBehaviour showCaseBehaviour, CameraAnimation.Triggers trigger, Action<CashManShowCaseBehaviour> onComplete)
        {
            _transitionFrom.SetActive(false);
            _carouselPresenter.OnGameShowTilesLoadingComplete -= onComplete;
            _showCaseBehaviour = showCaseBehaviour;
            // The trigger is captured in the lambda and used when the curtain raises
            // TriggerAnimation.
            OpenCurtains(() => OnTriggerCameraAnimation(trigger));
        }

        private void EnableHighLimitRoomNavigation()
        {
            var barView = UnityEngine.Object.FindObjectOfType<NavigationView>();
            barView.HighRollerButtonContainer.SetActive(false);
            barView.LobbyButtonContainer.SetActive(true);
            barView.LobbyButton.interactable = true;
        }

        private void OpenCurtains(Action triggerAnimation)
        {
            // When the curtain object is null, the camera and carousel steps never start and
            // Complete is not reached.
            if (_view_Lobby3DCurtainOpen != null)
            {
                var lobbyCurtainOpenView = _view_Lobby3DCurtainOpen.GetComponent<LobbyCurtainOpenView>();
                lobbyCurtainOpenView.TriggerAnimation += triggerAnimation;
                lobbyCurtainOpenView.Animator.enabled = true;
            }
        }

        private void OnTriggerCameraAnimation(CameraAnimation.Triggers trigger)
        {
            _cameraAnimationEvents.SetAnimationTriggerAndEvent(trigger, OnTriggerCarouselAnimation);
        }

        private void OnTriggerCarouselAnimation()
        {
            _showCaseBehaviour.Show(OnCarouselComplete, false, false);
        }

        private void OnCarouselComplete()
        {
            // Runs after the last animation. The curtain is destroyed, and an asset unload is
            // started that only logs when it finishes. Complete does not wait for that unload.
            UnityEngine.Object.Destroy(_view_Lobby3DCurtainOpen);
            AssetModel.UnloadUnusedAssets(() => SelneTia.CyleBex.Core.Logging.Log.Debug("TransitionLoaderToLobby", "UnloadUnusedAssets"));
            Complete();
        }
    }
}
