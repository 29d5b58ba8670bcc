/*
 * Moves from the lobby or the high-limit room to cashman rewards by running two branches side by
 * side. One branch is a camera move followed by the rewards view fade-in. The other is the hide
 * animation of every carousel in the source container. Each branch end calls OnTriggerFadeIn,
 * which completes only when the fade-in flag is set and every carousel slot is true. The camera
 * trigger is picked from the current category before anything starts.
 */
using SelneTia.JalraTo.CashmanRewards.Views;
using SelneTia.JalraTo.View.GameShowCase;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Mvp.Models.Games;
using UnityEngine;
using CameraAnimation = SelneTia.JalraTo.Views.CameraAnimation;

namespace SelneTia.Framework.VisualStateMachine.Connections
{
    public class TransitionLobbyToCashmanRewards : TransitionActivateSnapShot
    {
        private UIViewAnimation _uiViewAnimation;

        private CameraAnimation.Triggers _cameraTrigger;

        /// <summary>
        /// Sized from the presenters found under the source container, and each Hide callback sets
        /// its own index.
        /// </summary>
        private bool[] _carouselAnimationsCompleted;

        /// <summary>
        /// Set only in the rewards fade-in callback, after both the camera move and the fade-in
        /// have finished.
        /// </summary>
        private bool _cameraAnimationCompleted;

        private GameShowCasePresenter[] _carouselPresenters;

        public override void ExecuteLogic()
        {
            var isHighLimitRoom =
                Locator.Get<GameModel>().CurrentCategory.Value == SelneTia.CyleBex.DataContracts.GameCategory.HighLimit;
            _cameraTrigger = isHighLimitRoom ? CameraAnimation.Triggers.HighRollerToCashmanRewards : CameraAnimation.Triggers.LobbyToCashmanRewards;

            AddView();

            _uiViewAnimation =
                _toContainer.transform.FindChild("View_CashmanRewards(Clone)").gameObject
                    .GetComponent<UIViewAnimation>();

            var cameraAnimations = Camera3D.GetComponentInParent<CameraAnimation>();
            // The camera is started before the carousels are collected, so both branches overlap
            // in time.
            cameraAnimations.SetAnimationTriggerAndEvent(_cameraTrigger, OnTriggerToCashmanRewards);

            _carouselPresenters = _fromContainer.transform.GetComponentsInChildren<GameShowCasePresenter>();
            _carouselAnimationsCompleted = new bool[_carouselPresenters.Length];
            for (var i = 0; i < _carouselPresenters.Length; i++)
            {
                // Without this copy, every callback would see i equal to the array length and
                // index past the end.
                var currentNum = i;
                var carouselPresenter = _carouselPresenters[i];
                // Tween time 0.8 and delay 0.3 apply only to this hide, and the saved values are
                // restored in the callback.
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


        private void OnTriggerToCashmanRewards()
        {
            // If the rewards view has no UIViewAnimation, the flag is never set and the transition
            // does not complete.
            if (_uiViewAnimation != null)
                _uiViewAnimation.SetAnimationTriggerAndEvent(UIViewAnimation.Triggers.FadeIn,
                    () =>
                    {
                        _cameraAnimationCompleted = true;
                        OnTriggerFadeIn();
                    });
        }

        private void OnTriggerFadeIn()
        {
            var carouselPresenterCompleted = true;
            // For example, when two carousels are done but the fade-in is not, this returns
            // without completing. The fade-in callback later finds both slots true and calls
            // Complete.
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
