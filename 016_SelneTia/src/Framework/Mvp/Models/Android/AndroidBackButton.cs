/*
 * AndroidBackButton adds its OnBackPressed handler to the Android model's back-key event when its
 * state is entered and removes it on exit, so subclasses only react while their state is active.
 * The invoker subclass then clicks an assigned UI button when the key is pressed.
 */
using SelneTia.Framework.Debug;
using SelneTia.Framework.StateMachine;

namespace SelneTia.Framework.Mvp.Models.Android
{
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class AndroidBackButton : PresenterBehaviour,
        IEnterStateHandler,
        IExitStateHandler
    {
        protected virtual AndroidModel AndroidModel
        {
            // Fetched from the locator on each access; virtual so a subclass can supply another
            // model.
            get { return Locator.Get<AndroidModel>(); }
        }

        public void OnEnterState()
        {
            // Entering twice without an exit adds the handler twice, and it then runs twice per
            // key press.
            AndroidModel.AndroidBackKeyPressed += OnBackPressed;
        }

        public void OnExitState()
        {
            // Removing the same method on the same instance removes one earlier subscription.
            AndroidModel.AndroidBackKeyPressed -= OnBackPressed;
        }

        protected abstract void OnBackPressed();
    }

    /// <summary>
    /// Invokes back button's click on android back button press if back button is interactable.
    /// </summary> 
    public class AndroidBackButtonInvoker : AndroidBackButton
    {
        public Button BackButton;

        protected override void OnBackPressed()
        {
            // Beyond being interactable, the button must be assigned, active and enabled, and the
            // model must allow hardware input; if any check fails the press is ignored.
            if (BackButton != null && BackButton.isActiveAndEnabled && BackButton.IsInteractable() && AndroidModel.IsHardwareInputEnabled)
            {
                BackButton.onClick.Invoke();
            }
        }
    }
}
