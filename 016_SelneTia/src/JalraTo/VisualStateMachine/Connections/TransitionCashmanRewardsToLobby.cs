/*
 * Returns from the rewards popup to the lobby. The popup fades out while the multiplier bar
 * closes. After the fade-out, a camera move and the lobby carousel's show animation run side by
 * side. The camera trigger depends on whether the current game category is HighRoller, and
 * Complete runs once both parallel animations have reported back.
 */
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
  public class TransitionCashmanRewardsToLobby : TransitionDeactivateSnapShot
  {
    private UIViewAnimation _uiViewAnimation;
    private CameraAnimation.Triggers _cameraTrigger;
    private readonly TransitionCarouselContainer _transitionCarouselContainer = new TransitionCarouselContainer();
    private bool _carouselAnimationCompleted;
    private bool _cameraAnimationCompleted;
    private bool _isHighRoller;

    public override void ExecuteLogic()
    {
      _isHighRoller = Locator.Get<ICashmanGameModel>().CurrentGameCategory == SelneTia.CyleBex.DataContracts.GameCategory.HighRoller;
      
      if (!_isHighRoller)
      {
        _cameraTrigger = CameraAnimation.Triggers.TransitionRewardOutToLobby;
      }
      else
      {
        _cameraTrigger = CameraAnimation.Triggers.TransitionHighRollerRewardOutToLobby;
      }
      
      AddView();

      _transitionCarouselContainer.Initialize(_toContainer);

      // The popup is found by its instantiated object name directly under the source container.
      _uiViewAnimation = _fromContainer.transform.Find("View_CashmanRewards(Clone)").gameObject.GetComponent<UIViewAnimation>();
      if (_uiViewAnimation != null)
      {
        _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeOut, OnTriggerFadeOut);
      }
      
      IdentifiableGameObjectManager.GetComponent<Animator>("Multiplier Bar (Rewards)").SetBool("Close", true);
    }

    private void OnTriggerFadeOut()
    {
      CameraAnimation cameraAnimationEvents = Camera3D.GetComponentInParent<CameraAnimation>();
      
      cameraAnimationEvents.SetAnimationTriggerAndEvent(_cameraTrigger, () =>
      {
        _cameraAnimationCompleted = true;
        OnTriggerToLobby();
      });

      GameShowCasePresenter activeCarouselPresenter = _transitionCarouselContainer.GetGameShowCasePresenter(_isHighRoller);
      float oldAnimationTime = activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenTime;
      // The carousel's tween time and delay are set to 0.8 and 0.5 for this show only. The old
      // values are captured here and restored in the completion callback.
      activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenTime = 0.8f;
      
      float oldAnimationDelayTime = activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime;
      activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = 0.5f;
      activeCarouselPresenter.ShowCaseBehaviour.Show(() =>
      {
        _carouselAnimationCompleted = true;
        activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenTime = oldAnimationTime;
        activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = oldAnimationDelayTime;
        OnTriggerToLobby();
      }, true, true);
    }

    /// <summary>
    /// Both the camera callback and the carousel callback call this. Only the second of the two to
    /// fire finds both flags set and completes the transition.
    /// </summary>
    private void OnTriggerToLobby()
    {
      if (_cameraAnimationCompleted && _carouselAnimationCompleted)
      {
        Complete();
      }
    }
  }
}
