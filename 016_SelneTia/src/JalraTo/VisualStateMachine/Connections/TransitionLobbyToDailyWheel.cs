/*
 * Moves from the lobby to the daily wheel. It first waits until the wheel view exists. It then
 * starts the camera move and hides every carousel under the source container, tracking one
 * completion flag per carousel. The wheel fades in after the camera move, and Complete runs once
 * that fade-in and all carousel hides are done.
 */
using System.Collections;
using SelneTia.JalraTo.CashmanRewards.Views.DailyWheel;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
  public class TransitionLobbyToDailyWheel : TransitionActivateSnapShot
  {
    private bool _cameraAnimationCompleted;
    private DailyWheelAnimation _dailyWheelAnimation;
    private CameraAnimation.Triggers _cameraTrigger;
    private GameShowCasePresenter[] _carouselPresenters;
    private bool[] _carouselAnimationsCompleted;
    private bool _carouselAnimationCompleted;
    
    public override void ExecuteLogic()
    {
      bool isHighRoller = Locator.Get<ICashmanGameModel>().CurrentGameCategory == SelneTia.CyleBex.DataContracts.GameCategory.HighRoller;

      if (!isHighRoller)
      {
        _cameraTrigger = CameraAnimation.Triggers.TransitionLobbyToDailyWheel;
      }
      else
      {
        _cameraTrigger = CameraAnimation.Triggers.TransitionHighRollerLobbyToDailyWheel;
      }

      AddView();

      SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(StartTransitionWhenViewLoaded());
    }

    private IEnumerator StartTransitionWhenViewLoaded()
    {
      // Polls once per frame until the destination container holds a DailyWheelAnimation. At least
      // one frame passes even when it is found at once.
      while (_dailyWheelAnimation == null)
      {
        _dailyWheelAnimation = _toContainer.GetComponentInChildren<DailyWheelAnimation>();
        yield return new WaitForEndOfFrame();
      }

      CameraAnimation cameraAnimationEvents = Camera3D.GetComponentInParent<CameraAnimation>();
      cameraAnimationEvents.SetAnimationTriggerAndEvent(_cameraTrigger, OnTriggerToDailyWheel);
      
      // Every GameShowCasePresenter under the source container is hidden, not only the active one.
      // The flag array has one slot per presenter.
      _carouselPresenters = _fromContainer.transform.GetComponentsInChildren<GameShowCasePresenter>();
      _carouselAnimationsCompleted = new bool[_carouselPresenters.Length];
      for (int i = 0; i < _carouselPresenters.Length; i++)
      {
        // The loop variable is copied because a for-loop variable is shared by all iterations.
        // Without the copy, every callback would write the slot after the last one and go out of
        // range.
        int currentNum = i;
        GameShowCasePresenter carouselPresenter = _carouselPresenters[i];
        float oldAnimationTime = carouselPresenter.ShowCaseBehaviour.AnimationTweenTime;
        carouselPresenter.ShowCaseBehaviour.AnimationTweenTime = 0.8f;

        float oldAnimationDelayTime = carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime;
        carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = 0.3f;
        carouselPresenter.ShowCaseBehaviour.Hide(() =>
        {
          _carouselAnimationsCompleted[currentNum] = true;
          carouselPresenter.ShowCaseBehaviour.AnimationTweenTime = oldAnimationTime;
          carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = oldAnimationDelayTime;
          OnTriggerFadeIn();
        }, true);
      }
    }

    private void OnTriggerToDailyWheel()
    {
      if (_dailyWheelAnimation != null)
      {
        // The camera flag is set only after the wheel fade-in that follows the camera move ends.
        _dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.FadeIn, () =>
        {
          _cameraAnimationCompleted = true;
          OnTriggerFadeIn();
        });
      }
    }
    
    /// <summary>
    /// Completes only when the wheel fade-in is done and every carousel flag is true. Example with
    /// two carousels: flags [true,false] wait, [true,true] complete. With no carousels the check
    /// passes, and completion depends on the wheel alone.
    /// </summary>
    private void OnTriggerFadeIn()
    {
      bool carouselAnimationCompleted = true;
      foreach (bool animationCompleted in _carouselAnimationsCompleted)
      {
        if (!animationCompleted)
        {
          carouselAnimationCompleted = false;
          break;
        }
      }
      if (_cameraAnimationCompleted)
      {
        if (carouselAnimationCompleted)
        {
          Complete();
        }
      }
    }
  }
}
