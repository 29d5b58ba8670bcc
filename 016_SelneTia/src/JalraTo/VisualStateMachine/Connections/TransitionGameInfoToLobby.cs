/*
 * Returns from the game info view to the lobby or high-roller room through a fixed chain of
 * callbacks. ExecuteLogic picks the idle camera trigger from the current game category, adds the
 * view and fades out the game info scroller under _fromContainer. The end of the fade-out starts
 * the camera animation, and the end of that animation calls Complete.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Views;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Utilities;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using SelneTia.JalraTo.VisualStateMachine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{

    public class TransitionGameInfoToLobby : TransitionDeactivateSnapShot
    {
        UIViewAnimation _uiViewAnimation;

        Views.CameraAnimation.Triggers _cameraTrigger;

        public TransitionGameInfoToLobby()
        {
            
        }

        public override void ExecuteLogic()
        {
            bool isHighRoller = Locator.Get<ICashmanGameModel>().CurrentGameCategory == GameCategory.HighLimitRoom; 
            _cameraTrigger = isHighRoller ? CameraAnimation.Triggers.HighRollerIdle: CameraAnimation.Triggers.LobbyIdle;
            AddView();
            // The scroller child must exist under _fromContainer, because a null result from Find
            // is dereferenced straight away.
            _uiViewAnimation =
                _fromContainer.transform.Find("View_GameInfo_Scroller(Clone)").gameObject.GetComponent<UIViewAnimation>();
            if (_uiViewAnimation != null)
            {
                _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeOut, OnTriggerFadeOut);
            }
        }

        void OnTriggerFadeOut()
        {
            CameraAnimation cameraAnimation = Camera3D.GetComponentInParent<CameraAnimation>();
            cameraAnimation.SetAnimationTriggerAndEvent(_cameraTrigger, OnTriggerToLobby);
        }

        void OnTriggerToLobby()
        {
            Complete();
        }
    }
}
