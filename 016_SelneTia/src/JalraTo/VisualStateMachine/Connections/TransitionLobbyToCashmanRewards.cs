/*
 * Moves from the lobby to the rewards popup. A camera move and the hiding of the active carousel
 * start together. The popup fades in only after the camera move ends, and the multiplier bar opens
 * once it exists. The camera trigger depends on the HighRoller game category. Complete requires
 * both the popup fade-in and the carousel hide to have finished.
 */
using System.Collections;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
  public class TransitionLobbyToCashmanRewards : TransitionActivateSnapShot
  {
    private bool _carouselAnimationCompleted;
    private bool _cameraAnimationCompleted;
    private UIViewAnimation _uiViewAnimation;
    private CashmanRewardsPopupView _cashmanRewardsPopupView;
    private readonly TransitionCarouselContainer _transitionCarouselContainer = new TransitionCarouselContainer();
    private CameraAnimation.Triggers _cameraTrigger;

    public override void ExecuteLogic()
    {
      bool isHighRoller = Locator.Get<ICashmanGameModel>().CurrentGameCategory == SelneTia.CyleBex.DataContracts.GameCategory.HighRoller;

      if (!isHighRoller)
      {
        _cameraTrigger = CameraAnimation.Triggers.TransitionLobbyToReward;
      }
      else
      {
        _cameraTrigger = CameraAnimation.Triggers.TransitionHighRollerLobbyToReward;
      }
      
      AddView();
      
      _uiViewAnimation = _toContainer.GetComponentInChildren<UIViewAnimation>();
      // The popup view is read from the same GameObject that carries the UIViewAnimation.
      _cashmanRewardsPopupView = _uiViewAnimation.GetComponent<CashmanRewardsPopupView>();
      
      CameraAnimation cameraAnimationEvents = Camera3D.GetComponentInParent<CameraAnimation>();
      cameraAnimationEvents.SetAnimationTriggerAndEvent(_cameraTrigger, OnTriggerToCashmanRewards);

      _transitionCarouselContainer.Initialize(_fromContainer);

      GameShowCasePresenter activeCarouselPresenter = _transitionCarouselContainer.GetGameShowCasePresenter(isHighRoller);
      float oldAnimationTime = activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenTime;
      // Tween time 0.8 and delay 0.3 apply to this hide only. The completion callback restores the
      // values captured here.
      activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenTime = 0.8f;
      
      float oldAnimationDelayTime = activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime;
      activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = 0.3f;
      activeCarouselPresenter.ShowCaseBehaviour.Hide(() =>
      {
        _carouselAnimationCompleted = true;
        activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenTime = oldAnimationTime;
        activeCarouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = oldAnimationDelayTime;
        OnTriggerFadeIn();
      }, true);
    }

    private void OnTriggerToCashmanRewards()
    {
      if (_uiViewAnimation != null)
      {
        _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeIn, () =>
        {
          // The camera flag is set only after the popup fade-in that follows the camera move ends,
          // so it marks the end of that whole chain, not of the camera alone.
          _cameraAnimationCompleted = true;
          _cashmanRewardsPopupView.OnPopupFadeIn();
          OnTriggerFadeIn();
        });
      }
      SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(OpenMultiplierBarWhenLoaded(), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
    }
    
    /// <summary>
    /// Polls once per frame in the lobby coroutine group until an object is registered under the
    /// multiplier bar's name, since GetComponent looks it up by that name.
    /// </summary>
    private IEnumerator OpenMultiplierBarWhenLoaded()
    {
      while (!IdentifiableGameObjectManager.IsGameObjectRegistered("Multiplier Bar (Rewards)"))
      {
        yield return new WaitForEndOfFrame();
      }

      IdentifiableGameObjectManager.GetComponent<Animator>("Multiplier Bar (Rewards)").SetBool("Open", true);
    }

    /// <summary>
    /// Both the popup fade-in callback and the carousel callback call this. Only the second of the
    /// two completes.
    /// </summary>
    private void OnTriggerFadeIn()
    {
      if (_cameraAnimationCompleted && _carouselAnimationCompleted)
      {
        Complete();
      }
    }
  }
}
