/*
 * Base for collectables popups that relays the Android back key: entering the state subscribes to
 * the Android model's back-key event, exiting unsubscribes after the base exit logic, and each
 * press is forwarded through DeviceBackButtonPressed.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Android;
using SelneTia.JalraTo.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public class BaseCollectablesPopupPresenter : BaseCollectablesPresenter, IEnterStateHandler
    {
        public event Action DeviceBackButtonPressed;
        private IAndroidModel AndroidModel
        {
            get { return Locator.Get<IAndroidModel>(); }
        }

        /// <summary>
        /// Overrides must call this base method, or the back-key subscription is never made.
        /// </summary>
        public virtual void OnEnterState()
        {
            SubscribeToDeviceInput();
        }

        public override void OnExitState()
        {
            base.OnExitState();
            UnsubscribeFromDeviceInput();
        }

        public virtual void NavigateBack()
        {
            Dispatcher.Back<StateMachineEvents.Triggers>();
        }

        private void SubscribeToDeviceInput()
        {
            AndroidModel.AndroidBackKeyPressed += OnBackButtonPressed;
        }

        protected void UnsubscribeFromDeviceInput()
        {
            AndroidModel.AndroidBackKeyPressed -= OnBackButtonPressed;
        }

        private void OnBackButtonPressed()
        {
            // Presses that arrive while input or UI is disabled are dropped, not deferred.
            if (ApplicationModel.InputEnabled.Value && ApplicationModel.UIEnabled.Value)
            {
                DeviceBackButtonPressed.Call();
            }
        }
    }
}
