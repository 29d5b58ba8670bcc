/*
 * Returns from the daily wheel to the lobby or the high-limit room. The camera trigger is picked
 * up front from the current game category. The wheel fades out, and then a camera move and the
 * show-in of every carousel in the target container run side by side. One flag records the camera
 * and one bool per carousel records each show-in. Every finished animation calls the same check,
 * and that check calls Complete once all of them are done.
 */
using SelneTia.JalraTo.CashmanRewards.Views;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Mvp.Models.Games;
using UnityEngine;
using CameraAnimation = SelneTia.JalraTo.Views.CameraAnimation;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionDailyWheelToLobby : TransitionDeactivateSnapShot
    {
        private DailyWheelAnimation _dailyWheelAnimation;

        private CameraAnimation.Triggers _cameraTrigger;

        private GameShowCasePresenter[] _carouselPresenters;

        /// <summary>
        /// Holds one slot per presenter found under the target container, and each presenter's Show
        /// callback sets its own index.
        /// </summary>
        private bool[] _carouselAnimationsCompleted;

        private bool _carouselAnimationCompleted;

        private bool _cameraAnimationCompleted;

        public override void ExecuteLogic()
        {
            // The HighLimit category picks the DailyWheelToHighRoller camera move, and any other
            // category picks DailyWheelToLobby.
            var isHighLimitRoom =
                Locator.Get<GameModel>().CurrentCategory.Value == SelneTia.CyleBex.DataContracts.GameCategory.HighLimit;
            _cameraTrigger = isHighLimitRoom ? CameraAnimation.Triggers.DailyWheelToHighRoller : CameraAnimation.Triggers.DailyWheelToLobby;

            AddView();

            _carouselPresenters = _toContainer.transform.GetComponentsInChildren<GameShowCasePresenter>();
            _carouselAnimationsCompleted = new bool[_carouselPresenters.Length];

            _dailyWheelAnimation =
                _fromContainer.transform.FindChild("View_DailyWheel(Clone)").gameObject.GetComponent<DailyWheelAnimation>();

            // If the wheel view has no DailyWheelAnimation, nothing further starts and the
            // transition never reaches Complete.
            if (_dailyWheelAnimation != null)
                _dailyWheelAnimation.SetAnimationTriggerAndEvent(DailyWheelAnimation.Triggers.FadeOut,
                    OnTriggerFadeOut);
        }

        private void OnTriggerFadeOut()
        {
            var cameraAnimations = Camera3D.GetComponentInParent<CameraAnimation>();
            cameraAnimations.SetAnimationTriggerAndEvent(_cameraTrigger, () =>
            {
                _cameraAnimationCompleted = true;
                OnTriggerToLobby();
            });

            for (var i = 0; i < _carouselPresenters.Length; i++)
            {
                // Copies the loop index so each callback writes its own slot. The shared
                // for-variable would already equal the array length when the callbacks run.
                var currentNum = i;
                var carouselPresenter = _carouselPresenters[i];
                // Tween time and delay are set to 0.8 and 0.5 for this show-in only, and the saved
                // values are written back when that carousel finishes.
                var oldAnimationTime = carouselPresenter.ShowCaseBehaviour.AnimationTweenTime;
                carouselPresenter.ShowCaseBehaviour.AnimationTweenTime = 0.8f;
                var oldAnimationDelayTime = carouselPresenter.ShowCaseBehaviour.AnimationTweenDelayTime;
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
            var carouselPresenterCompleted = true;
            // With zero carousels the array is empty and this stays true, so the camera callback
            // alone can complete the transition.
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
