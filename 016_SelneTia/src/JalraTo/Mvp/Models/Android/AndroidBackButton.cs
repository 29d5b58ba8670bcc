/*
 * Forwards the Android back key to OnBackPressed only while the owning state is active: entering
 * the state subscribes to the model's back-key event and exiting unsubscribes.
 */
using SelneTia.JalraTo.Mvp.Models.Android;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Android
{
    public abstract class AndroidBackButton : PresenterBehaviour, IEnterStateHandler, IExitStateHandler
    {
        protected virtual AndroidModel AndroidModel { get { return Locator.Get<AndroidModel>();} }

        public void OnEnterState()
        {
            // Subscribing on entry rather than on Awake keeps inactive screens from reacting to
            // the key.
            AndroidModel.AndroidBackKeyPressed += OnBackPressed;
        }
        
        public void OnExitState()
        {
            AndroidModel.AndroidBackKeyPressed -= OnBackPressed;
        }

        protected abstract void OnBackPressed();
    }
}
