/*
 * Returns from the cashman rewards view to the lobby or the high roller room. The rewards view
 * fades out first. Then the camera animation and every showcase carousel animation run together,
 * and the connection completes once all of them have finished. The completion flags for the camera
 * and for each presenter are shared by the callbacks. Each callback calls `OnTriggerToLobby`,
 * which checks all the flags, so `Complete` runs on the call made by whichever animation ends
 * last. The target view has to be added before the presenters are collected, because they are
 * searched under the target container.
 */
namespace SelneTia.Framework.VisualStateMachine.Connections
{
	using System;
	using JalraTo.View.GameShowCase;
	using JalraTo.Views;
	using SelneTia.CyleBex.DataContracts;
	using Mvp.Models.Games;
	using UnityEngine;
	using Object = UnityEngine.Object;


    public class TransitionCashmanRewardsToLobby : TransitionDeactivateSnapShot
	{
	    private UIViewAnimation _uiViewAnimation;
	    private CameraAnimation.Triggers _cameraTrigger;
	    private GameShowCasePresenter[] _carouselPresenters;
	    /// <summary>
	    /// One flag per carousel presenter, in the same order as `_carouselPresenters`. It is sized
	    /// in `ExecuteLogic` and each flag is set by that presenter's show callback.
	    /// </summary>
	    private bool[] _carouselAnimationsCompleted;
            private bool _carouselAnimationCompleted = false;
	    private bool _cameraAnimationCompleted = false;

	    #region Logic

        public override void ExecuteLogic()
		{
		    // The camera moves back to the room the rewards were opened from.
		    var isHighLimitRoom = Locator.Get<GameModel>().CurrentCategory.Value == GameCategory.HighRollerRoom;
		    // Example: when the current category is `HighRollerRoom`, the camera gets
		    // `CashmanRewardsToHighRoller`. Any other category gets `CashmanRewardsToLobby`.
		    _cameraTrigger = isHighLimitRoom
		        ? CameraAnimation.Triggers.CashmanRewardsToHighRoller
		        : CameraAnimation.Triggers.CashmanRewardsToLobby;
            
			AddView();

			_carouselPresenters = _toContainer.transform.GetComponentsInChildren<GameShowCasePresenter>();
			_carouselAnimationsCompleted = new bool[_carouselPresenters.Length];

	        _uiViewAnimation = _fromContainer.transform
					       .FindChild("View_CashmanRewards(Clone)").gameObject
					       .GetComponent<UIViewAnimation>();

		        // When the rewards view has no `UIViewAnimation`, no fade-out callback is
		        // registered. In that case the camera and carousel animations never start from
		        // here.
		        if (_uiViewAnimation != null)
		        {
		            _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeOut,
		                OnTriggerFadeOut);
		        }
		}

		#endregion

		#region Methods

		private void OnTriggerFadeOut()
		{
			var cameraAnimation = Camera3D.GetComponentInParent<CameraAnimation>();

			cameraAnimation.SetAnimationTriggerAndEvent(_cameraTrigger, () =>
			{
				_cameraAnimationCompleted = true;
				OnTriggerToLobby();
			});

			// Animate Showcases to switch back to PopupMode
			for (int i = 0; i < _carouselPresenters.Length; i++)
			{
				// Per-iteration copy of the index, so each closure marks its own flag rather than
				// the loop's final value.
				int currentNum = i;
				GameShowCasePresenter carouselPresenter = _carouselPresenters[i];

				float oldAnimationTime = carouselPresenter.ShowCaseBehaviour.AnimationTweenTime;
				// Tween time and delay are overridden only for this show animation. The saved
				// values are written back inside its completion callback.
				carouselPresenter.ShowCaseBehaviour.AnimationTweenTime = 0.8f;

				float oldAnimationDelayTime = carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime;
				carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = 0.5f;

				carouselPresenter.ShowCaseBehaviour.Show(() =>
				{
					_carouselAnimationsCompleted[currentNum] = true;

					carouselPresenter.ShowCaseBehaviour.AnimationTweenTime = oldAnimationTime;
					carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = oldAnimationDelayTime;

					OnTriggerToLobby();
				}, true, true);
			}
		}

		private void OnTriggerToLobby()
		{
		    // With no presenters the array is empty and this stays true, so only the camera flag
		    // decides.
		    var hasCarouselFinished = true;
		    foreach (var animationFinished in _carouselAnimationsCompleted)
		    {
		        if (!animationFinished)
		        {
		            hasCarouselFinished = false;
		            break;
		        }
		    }

		    // Example: with two presenters there are three callbacks. The first two find a flag
		    // still false, and the third call runs `Complete`, whichever animation it came from.
		    if (_cameraAnimationCompleted && hasCarouselFinished)
		    {
		        Complete();
		    }
		}

		#endregion
	}
}
