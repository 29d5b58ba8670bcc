/*
 * Shows the errors queued in ErrorModel one at a time, as bindable properties that a view can
 * observe. On Awake it reports the error as displayed, turns off game input if it was on, and
 * loads the first queued error; the subclass fills the properties in OnErrorChanged. Continue pops
 * the error being shown, and for a dismissable error it moves on to the next one. When the queue
 * is empty it runs Dismiss, which resets the error and CRM models, runs the error's callback, and
 * restores input. Subscribers to OnDismiss are told last.
 */
using System;
using JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Game;
using UnityEngine;
using Action = System.Action;
using SelneTia.JalraTo.Mvp.Models.User;
using SelneTia.JalraTo.Mvp.Models.Crms;

namespace SelneTia.JalraTo.Mvp
{
    public abstract class AbstractErrorPresenter : PresenterBehaviour
    {
        /// <summary>
        /// Starts with an empty handler, so Dismiss can raise the event without a null check.
        /// </summary>
        public event Action OnDismiss = () => { };

        /// <summary>
        /// Set only by NextError; Continue and Dismiss read it, so at least one error must have
        /// been loaded before either one runs.
        /// </summary>
        protected Error currentError;

        protected readonly MutableBindableProperty<string> errorMessage = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<string> errorTitle = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<string> errorButtonText = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<bool> isDismissable = new MutableBindableProperty<bool>(true);
        protected readonly MutableBindableProperty<bool> isDismissButtonEnabled = new MutableBindableProperty<bool>(true);
        /// <summary>
        /// Runs each time currentError changes, so a subclass can copy its fields into the bindable
        /// properties.
        /// </summary>
        protected abstract void OnErrorChanged();

        protected AbstractErrorPresenter()
        {
        }

        private IGdkModel GdkModel { get { return Locator.Get<IGdkModel>(); } }
        private ICashmanCrmModel CrmModel { get { return Locator.Get<ICashmanCrmModel>(); } }

        #region Properties

        public BindableProperty<string> ErrorMessage
        {
            get { return errorMessage; }
        }

        public BindableProperty<string> ErrorTitle
        {
            get { return errorTitle; }
        }

        public BindableProperty<string> ErrorButtonText
        {
            get { return errorButtonText; }
        }

        public BindableProperty<bool> IsDismissable
        {
            get { return isDismissable; }
        }

        public BindableProperty<bool> IsDismissButtonEnabled
        {
            get { return isDismissButtonEnabled; }
        }

        #endregion

        /// <summary>
        /// True only when this presenter turned input off, so Dismiss gives back only what it took
        /// away and leaves input alone when it was already off.
        /// </summary>
        private bool wasGameInputEnabled;

        #region Unity events

        void Awake()
        {
            ErrorModel.NotifyErrorDisplayed();

            if (GdkModel.IsInputEnabled)
            {
                wasGameInputEnabled = true;
                GdkModel.IsInputEnabled = false;
            }

            // If the queue is empty here, currentError stays null.
            NextError();
        }

        #endregion

        #region public API

        public void Continue()
        {
            // The error is removed only here; NextError just peeks, so the error being shown stays
            // in the queue until the user continues.
            ErrorModel.Pop();

            // For a non-dismissable error, the pop is the only step, and the presenter stays open.
            if (currentError.IsDismissable)
            {
                var thereIsMoreErrors = NextError();
                // The dismiss button stays enabled only while another error is waiting.
                isDismissButtonEnabled.Value = thereIsMoreErrors;

                if (!thereIsMoreErrors)
                {
                    Dismiss();
                }
            }
        }

        #endregion

        #region Behaviour

        protected void Dismiss()
        {
            ErrorModel.ForceReset();
            CrmModel.ClearCrm();
            ErrorModel.Enable();

            // The callback runs after the error model has been reset and enabled again, and before
            // the dismissal is reported or input is restored.
            if (currentError.CallBack != null)
            {
                currentError.CallBack();
            }

            ErrorModel.NotifyErrorDismissed();

            if (wasGameInputEnabled)
            {
                wasGameInputEnabled = false;
                GdkModel.IsInputEnabled = true;
            }

            OnDismiss();
        }

        #endregion

        #region private API

        /// <summary>
        /// Peeks rather than pops, and returns true only when an error was loaded; on an empty
        /// queue currentError keeps its old value.
        /// </summary>
        private bool NextError()
        {
            var hasNext = false;

            if (ErrorModel.Any())
            {
                currentError = ErrorModel.Peek();
                OnErrorChanged();
                hasNext = true;
            }

            return hasNext;
        }

        #endregion
    }
}
