/*
 * Moves from the lobby or the high-limit room to the daily wheel. A camera move followed by the
 * wheel fade-in runs alongside the hide animation of every carousel under the source container.
 * Each finished branch calls OnTriggerFadeIn, which completes only once the fade-in flag and all
 * per-carousel flags are true. HighLimit picks the HighRollerToDailyWheel camera trigger, and any
 * other category picks LobbyToDailyWheel.
 */
using SelneTia.JalraTo.CashmanRewards.Views;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Mvp.Models.Games;
using UnityEngine;
using CameraAnimation = SelneTia.JalraTo.Views.CameraAnimation;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
	public class TransitionLobbyToDailyWheel : TransitionActivateSnapShot
	{
		private DailyWheelAnimation _dailyWheelAnimation;

		private CameraAnimation.Triggers _cameraTrigger;

		private GameShowCasePresenter[] _carouselPresenters;

		private bool[] _carouselAnimationsCompleted;

		private bool _carouselAnimationCompleted;

		private bool _cameraAnimationCompleted;

		public override void ExecuteLogic()
		{
			var isHighLimitRoom =
				Locator.Get<GameModel>().CurrentCategory.Value == SelneTia.CyleBex.DataContracts.GameCategory.HighLimit;
			_cameraTrigger = isHighLimitRoom ? CameraAnimation.Triggers.HighRollerToDailyWheel : CameraAnimation.Triggers.LobbyToDailyWheel;

			AddView();

			_dailyWheelAnimation =
				_toContainer.transform.FindChild("View_DailyWheel(Clone)").gameObject.GetComponent<DailyWheelAnimation>();

			var cameraAnimations = Camera3D.GetComponentInParent<CameraAnimation>();
			cameraAnimations.SetAnimationTriggerAndEvent(_cameraTrigger, OnTriggerToDailyWheel);

			_carouselPresenters = _fromContainer.transform.GetComponentsInChildren<GameShowCasePresenter>();
			// One slot per carousel. When none are found, completion depends on the wheel fade-in
			// alone.
			_carouselAnimationsCompleted = new bool[_carouselPresenters.Length];
			for (var i = 0; i < _carouselPresenters.Length; i++)
			{
				// A per-iteration copy of the index, so each Hide callback marks its own slot.
				var currentNum = i;
				var carouselPresenter = _carouselPresenters[i];
				// Hide runs with tween time 0.8 and delay 0.3, and the saved values go back into
				// the behaviour when that carousel finishes.
				var oldAnimationTime = carouselPresenter.ShowCaseBehaviour.AnimationTweenTime;
				carouselPresenter.ShowCaseBehaviour.AnimationTweenTime = 0.8f;
				var oldAnimationDelayTime = carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime;
				carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = 0.3f;
				carouselPresenter.ShowCaseBehaviour.Hide(() =>
				{
					_carouselAnimationsCompleted[currentNum] = true;
					carouselPresenter.ShowCaseBehaviour.AnimationTweenTime = oldAnimationTime;
					carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime = oldAnimationDelayTime;
					OnTriggerFadeIn();
				});
			}
		}


		private void OnTriggerToDailyWheel()
		{
			// With no DailyWheelAnimation on the wheel view, the flag stays false and Complete is
			// never called.
			if (_dailyWheelAnimation != null)
				_dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.FadeIn,
					() =>
					{
						_cameraAnimationCompleted = true;
						OnTriggerFadeIn();
					});
		}

		private void OnTriggerFadeIn()
		{
			var carouselPresenterCompleted = true;
			foreach (var animationCompleted in _carouselAnimationsCompleted)
			{
				if (!animationCompleted)
				{
					carouselPresenterCompleted = false;
					break;
				}
			}

			if (_cameraAnimationCompleted && carouselPresenterCompleted)
			{
				Complete();
			}
		}
	}
}
