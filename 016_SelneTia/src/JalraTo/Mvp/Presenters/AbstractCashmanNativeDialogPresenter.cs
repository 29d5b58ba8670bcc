/*
 * Holds a native dialog's text and layout choice in bindable properties and shows it through the
 * located ICashmanNativeDialog service. Subclasses fill the properties through
 * SetNativeDialogText. ShowDialog then pushes the three button labels and picks one of four show
 * calls from the dialog type. The text must therefore be set before ShowDialog is called.
 */
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Presenters;
using System;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public abstract class AbstractCashmanNativeDialogPresenter : PresenterBehaviour
    {
        public enum DialogType
        {
            SelectMessage,
            SelectTitleMessage,
            SubmitMessage,
            SubmitTitleMessage
        }

        /// <summary>
        /// Starts as SelectMessage, so a dialog shown before any text is set uses the message-only
        /// select layout.
        /// </summary>
        protected readonly MutableBindableProperty<DialogType> _dialogType = new MutableBindableProperty<DialogType>(DialogType.SelectMessage);
        protected readonly MutableBindableProperty<string> _title = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<string> _description = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<string> _buttonDecideLabel = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<string> _buttonCancelLabel = new MutableBindableProperty<string>();
        protected readonly MutableBindableProperty<string> _buttonCloseLabel = new MutableBindableProperty<string>();

        /// <summary>
        /// The service is looked up on every access, so ShowDialog uses whatever instance the
        /// locator holds at call time.
        /// </summary>
        protected ICashmanNativeDialog CashmanNativeDialog { get { return Locator.Get<ICashmanNativeDialog>(); } }

        public BindableProperty<DialogType> Type { get { return _dialogType; } }
        public BindableProperty<string> Title { get { return _title; } }
        public BindableProperty<string> Description { get { return _description; } }
        public BindableProperty<string> ButtonDecideLabel { get { return _buttonDecideLabel; } }
        public BindableProperty<string> ButtonCancelLabel { get { return _buttonCancelLabel; } }
        public BindableProperty<string> ButtonCloseLabel { get { return _buttonCloseLabel; } }

        /// <summary>
        /// The callback is handed straight to the service, which decides when and with which bool
        /// it runs.
        /// </summary>
        public void ShowDialog(Action<bool> callback)
        {
            // Labels are pushed before the show call so the dialog opens with the current values
            // of all three buttons.
            CashmanNativeDialog.SetLabel(_buttonDecideLabel.Value, _buttonCancelLabel.Value, _buttonCloseLabel.Value);

            // Title is read only by the two Title variants. For example, SubmitMessage passes just
            // the description. A type value outside the four cases shows nothing, and the callback
            // is never handed on.
            switch (Type.Value)
            {
                case DialogType.SelectMessage: CashmanNativeDialog.ShowSelectDialog(_description.Value, callback); break;
                case DialogType.SelectTitleMessage: CashmanNativeDialog.ShowSelectDialog(_title.Value, _description.Value, callback); break;
                case DialogType.SubmitMessage: CashmanNativeDialog.ShowSubmitDialog(_description.Value, callback); break;
                case DialogType.SubmitTitleMessage: CashmanNativeDialog.ShowSubmitDialog(_title.Value, _description.Value, callback); break;
            }
        }

        /// <summary>
        /// Subclasses are expected to store all six values in the protected properties that
        /// ShowDialog reads.
        /// </summary>
        public abstract void SetNativeDialogText(DialogType dialogType, string title, string description, string decideLabel, string cancelLabel, string closeLabel);
    }
}
