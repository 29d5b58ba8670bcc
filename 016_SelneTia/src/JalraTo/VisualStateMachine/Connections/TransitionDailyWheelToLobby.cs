/*
 * Returns from the daily wheel to the lobby. The wheel fades out first. Then a camera move and the
 * lobby carousel's show animation run in parallel, each setting its own flag. The camera trigger
 * is picked by whether the current game category is HighRoller, and Complete runs once both flags
 * are set.
 */
using SelneTia.JalraTo.CashmanRewards.Views.DailyWheel;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
  public class TransitionDailyWheelToLobby : TransitionDeactivateSnapShot
  {
    private CameraAnimation.Triggers _cameraTrigger;
    private DailyWheelAnimation _dailyWheelAnimation;
    private readonly TransitionCarouselContainer _transitionCarouselContainer = new TransitionCarouselContainer();
    private bool _carouselAnimationCompleted;
    private bool _cameraAnimationCompleted;
    private bool _isHighRoller;

    public override void ExecuteLogic()
    {
      _isHighRoller = Locator.Get<ICashmanGameModel>().CurrentGameCategory == SelneTia.CyleBex.DataContracts.GameCategory.HighRoller;
      
      if (!_isHighRoller)
      {
        _cameraTrigger = CameraAnimation.Triggers.TransitionDailyWheelToLobby;
      }
      else
      {
        _cameraTrigger = CameraAnimation.Triggers.TransitionHighRollerDailyWheelToLobby;
      }
      
      AddView();

      _transitionCarouselContainer.Initialize(_toContainer);
      
      _dailyWheelAnimation = _fromContainer.GetComponentInChildren<DailyWheelAnimation>();
      // The fade-out, and everything chained after it, starts only when the source container holds
      // a wheel animation.
      if (_dailyWheelAnimation != null)
      {
        _dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.FadeOut, OnTriggerFadeOut);
      }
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
      // Tween time 0.8 and delay 0.5 apply only to this show. The callback puts back the values
      // captured just before.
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
    /// Both parallel callbacks call this. Only the callback that finishes second sees both flags
    /// true and completes.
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
