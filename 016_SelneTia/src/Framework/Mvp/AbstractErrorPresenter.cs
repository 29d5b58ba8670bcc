/*
 * Shows queued errors one at a time from ErrorModel and blocks game input while they are up. Awake
 * marks an error as displayed, turns input off if it was on, and shows the head of the queue.
 * Continue pops that error and, for a dismissable error, either shows the next one or calls
 * Dismiss. Subclasses render currentError in OnErrorChanged by setting the bindable title, message
 * and dismiss flags.
 */
using System;
using SelneTia.Framework.Mvp.Models.Gdk;
using SelneTia.Framework.Mvp.Models.Messages;

namespace SelneTia.Framework.Mvp
{
    public abstract class AbstractErrorPresenter : PresenterBehaviour
    {

        /// <summary>
        /// Starts with an empty handler, so Dismiss can raise it without a null check.
        /// </summary>
        public event Action OnDismiss = () => { };

        protected Error currentError;
        /// <summary>
        /// Records whether this presenter turned input off, so Dismiss only re-enables input that
        /// it disabled itself.
        /// </summary>
        private bool wasGameInputEnabled;

        protected abstract void OnErrorChanged();

        protected readonly MutableBindableProperty<string> errorMessage = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<string> errorTitle = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<bool> isDismissable = new MutableBindableProperty<bool>(true);
        protected readonly MutableBindableProperty<bool> isDismissButtonEnabled = new MutableBindableProperty<bool>(true);

        private GdkModel GdkModel { get { return Locator.Get<GdkModel>(); } }

        public BindableProperty<string> ErrorMessage { get { return errorMessage; } }
        public BindableProperty<string> ErrorTitle { get { return errorTitle; } }
        public BindableProperty<bool> IsDismissable { get { return isDismissable; } }

        public BindableProperty<bool> IsDismissButtonEnabled { get { return isDismissButtonEnabled; } }

        private void Awake()
        {
            ErrorModel.NotifyErrorDisplayed();

            if (GdkModel.IsInputEnabled)
            {
                wasGameInputEnabled = true;
                GdkModel.DisableInput();
            }

            NextError();
        }

        public void Continue()
        {
            ErrorModel.Pop();

            if (currentError.IsDismissable)
            {
                // The button stays enabled only while another error is queued; when the queue is
                // empty it is set false and the dialog closes.
                if (!(isDismissButtonEnabled.Value = NextError()))
                {
                    Dismiss();
                }
            }

        }

        protected void Dismiss()
        {
            ErrorModel.Reset();
            ErrorModel.Enable();

            if (currentError.CallBack != null)
            {
                currentError.CallBack.Invoke();
            }

            ErrorModel.NotifyErrorDismissed();

            if (wasGameInputEnabled)
            {
                wasGameInputEnabled = false;
                GdkModel.EnableInput();
            }

            OnDismiss();
        }

        private bool NextError()
        {
            var nextShown = false;
            if (ErrorModel.Any())
            {
                // Peek leaves the error queued; the Pop in Continue is what removes it.
                currentError = ErrorModel.Peek();
                OnErrorChanged();
                nextShown = true;
            }
            return nextShown;
        }
    }
}
