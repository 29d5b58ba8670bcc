/*
 * Leaves the game info scroller for the lobby or the high-limit room. The scroller fades out, its
 * callback starts a camera move, and the camera's callback completes the transition. The camera
 * trigger comes from the current category: HighLimit selects GameInfoToHighRoller, and anything
 * else selects LobbyIntro.
 */
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Mvp.Models.Games;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionGameInfoToLobby : TransitionDeactivateSnapShot
    {
        private UIViewAnimation _uiViewAnimation;

        private CameraAnimation.Triggers _cameraTrigger;
        public override void ExecuteLogic()
        {
            var isHighLimitRoom =
            Locator.Get<GameModel>().CurrentCategory.Value == SelneTia.CyleBex.DataContracts.GameCategory.HighLimit;
            _cameraTrigger = isHighLimitRoom ? CameraAnimation.Triggers.GameInfoToHighRoller : CameraAnimation.Triggers.LobbyIntro;

            AddView();

            _uiViewAnimation =
              _fromContainer.transform.FindChild("View_GameInfo_Scroller(Clone)").gameObject
                      .GetComponent<UIViewAnimation>();

            // If the scroller has no UIViewAnimation, no animation starts and Complete is never
            // reached.
            if (_uiViewAnimation != null)
                _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeOut,
                    OnTriggerFadeOut);
        }

        private void OnTriggerFadeOut()
        {
            var cameraAnimations = Camera3D.GetComponentInParent<CameraAnimation>();
            cameraAnimations.SetAnimationTriggerAndEvent(_cameraTrigger, OnTriggerToLobby);
        }

        private void OnTriggerToLobby()
        {
            Complete();
        }
    }
}
