/*
 * Switches the screen to portrait when its state is entered, then disables the UI and passes the
 * stored game payload on to the portrait game preloader state.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Framework.Utilities;
using SelneTia.Framework.Utilities.CoroutineScheduler;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class GameGenericLoaderRotationPresenter : PresenterBehaviour, IInitializeStateHandler<ICurrentGamePayload>, IEnterStateHandler
    {
        public event Action<bool> SetUIEnabled;

        private ICurrentGamePayload _currentGamePayload;

        public void OnInitializeState(ICurrentGamePayload game)
        {
            _currentGamePayload = game;
        }

        public void OnEnterState()
        {
            // The orientation change runs as a scheduler coroutine, and the dispatch waits for its
            // finish callback.
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(ChangeToPortraitOrientation(OnChangeOrientationFinish));
        }

        private IEnumerator ChangeToPortraitOrientation(Action callbackOnFinish)
        {
            yield return ApplicationModel.ChangeOrientation(ScreenOrientation.Portrait, callbackOnFinish);
        }

        private void OnChangeOrientationFinish()
        {
            // SetUIEnabled is raised with false only if a listener is attached.
            SetUIEnabled?.Call(false);
            
            Dispatch(StateMachineEvents.Triggers.ToGamePreloaderPortrait, _currentGamePayload);
        }
    }
}
