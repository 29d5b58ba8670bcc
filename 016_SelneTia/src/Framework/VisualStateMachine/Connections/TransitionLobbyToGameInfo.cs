/*
 * Goes from the lobby or the high-limit room to the game info scroller in strict sequence.
 * ExecuteLogic adds the view and starts a camera move, the camera callback fades the scroller in,
 * and the fade-in callback completes. The camera trigger is HighRollerToGameInfo for the HighLimit
 * category and LobbyToGameInfo otherwise.
 */
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Mvp.Models.Games;
using UnityEngine;
using CameraAnimation = SelneTia.JalraTo.Views.CameraAnimation;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionLobbyToGameInfo : TransitionActivateSnapShot
    {
        private UIViewAnimation _uiViewAnimation; 
        private CameraAnimation.Triggers _cameraTrigger;
        public override void ExecuteLogic()
        {
            var isHighLimitRoom =
            Locator.Get<GameModel>().CurrentCategory.Value == SelneTia.CyleBex.DataContracts.GameCategory.HighLimit;
            _cameraTrigger = isHighLimitRoom ? CameraAnimation.Triggers.HighRollerToGameInfo : CameraAnimation.Triggers.LobbyToGameInfo;

            AddView();

            _uiViewAnimation =
              _toContainer.transform.FindChild("View_GameInfo_Scroller(Clone)").gameObject
                      .GetComponent<UIViewAnimation>();

            var cameraAnimations = Camera3D.GetComponentInParent<CameraAnimation>();
            cameraAnimations.SetAnimationTriggerAndEvent(_cameraTrigger, OnTriggerToGameInfo);
        }

        private void OnTriggerToGameInfo()
        {
            // A scroller without a UIViewAnimation leaves the transition waiting, because Complete
            // is only reached from the fade-in callback.
            if (_uiViewAnimation != null)
                _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeIn,
                    OnTriggerFadeIn);
        }

        private void OnTriggerFadeIn()
        {
            Complete();
        }
    }
}
