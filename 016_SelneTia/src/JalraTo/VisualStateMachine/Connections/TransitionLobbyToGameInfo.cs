/*
 * Moves from the lobby or high-roller room to the game info view. ExecuteLogic chooses the info
 * camera trigger from the current game category, adds the view and starts the camera animation.
 * When that animation ends, the game info scroller under _toContainer fades in, and the end of the
 * fade-in calls Complete. This runs in the opposite order to the game-info-to-lobby transition,
 * with the camera moving before the view fades.
 */
using SelneTia.JalraTo.Views;
using SelneTia.JalraTo.View.GameShowCase;
using UnityEngine;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.VisualStateMachine;
using SelneTia.JalraTo.VisualStateMachine.Connections;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
    public class TransitionLobbyToGameInfo : TransitionActivateSnapShot
    {
        private UIViewAnimation _uiViewAnimation;

        private CameraAnimation.Triggers _cameraTrigger;

        public TransitionLobbyToGameInfo()
        {

        }

        public override void ExecuteLogic()
        {
            bool isHighRoller = Locator.Get<ICashmanGameModel>().CurrentGameCategory == GameCategory.HighLimitRoom; 
            _cameraTrigger = isHighRoller ?  CameraAnimation.Triggers.HighRollerInfo: CameraAnimation.Triggers.LobbyInfo;
            AddView();
            // The scroller child must exist under _toContainer, because a null result from Find is
            // dereferenced straight away.
            _uiViewAnimation = _toContainer.transform.Find("View_GameInfo_Scroller(Clone)").gameObject.GetComponent<UIViewAnimation>();
            CameraAnimation cameraAnimation = Camera3D.GetComponentInParent<CameraAnimation>();
            cameraAnimation.SetAnimationTriggerAndEvent(_cameraTrigger, OnTriggerToGameInfo);

        }

        void OnTriggerToGameInfo() 
        {
            if (_uiViewAnimation != null)
            {
                _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeIn, OnTriggerFadeIn);
            } 
        }

        void OnTriggerFadeIn()
        {
            Complete();
        }
    }
}
