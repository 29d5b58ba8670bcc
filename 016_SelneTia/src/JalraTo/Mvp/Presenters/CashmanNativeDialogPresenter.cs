/*
 * Presenter for the native dialog state. It receives either an Error or an IVersionControl payload
 * before entry, logs qualifying errors on entry, and chooses the next state once the dialog is
 * answered. Its GameObject is renamed on Awake to a fixed name, so messages sent to that object
 * name reach OnSubmit and OnCancel, which forward the id strings to the ICashmanNativeDialog
 * model. Dialog text is stored through SetNativeDialogText and shown by the inherited ShowDialog.
 */
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Models;
using StateMachineEvents;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.StateMachine;
using UnityEngine;
using CashmanEventLogger = SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class CashmanNativeDialogPresenter : AbstractCashmanNativeDialogPresenter, IEnterStateHandler, IInitializeStateHandler<Error>, IInitializeStateHandler<IVersionControl>
    {
        private static readonly string GameObjectNameReferencedFromNativeMethods = "CashmanNativeDialogModel";
        private readonly MutableBindableProperty<Error> _error = new MutableBindableProperty<Error>();
        private MutableBindableProperty<IVersionControl> _newVersionRequired = new MutableBindableProperty<IVersionControl>();

        public BindableProperty<Error> Error { get { return _error; } }
        public BindableProperty<IVersionControl> NewVersionRequired { get { return _newVersionRequired; } }
        /// <summary>
        /// True whenever a version payload was received, so the upgrade URL is opened on callback.
        /// </summary>
        public bool HasNewVersionRequired { get { return NewVersionRequired.Value != null; } }

        private ICashmanNativeDialog NativeDialogModel { get { return Locator.Get<ICashmanNativeDialog>(); } }

        private void Awake()
        {
            // The name is set in Awake so it already matches before any native message can arrive.
            name = GameObjectNameReferencedFromNativeMethods;
        }

        public void OnInitializeState(Error payload)
        {
            _error.Value = payload;
        }

        public void OnInitializeState(IVersionControl payload)
        {
            _newVersionRequired.Value = payload;
        }

        public void OnEnterState()
        {
            if (ShouldLogErrorToNewRelic())
            {
                LogErrorToNewRelic();
            }
        }

        /// <summary>
        /// No error means no log; for example, entering with only a version payload leaves Error
        /// null. PermissionNotification errors are also skipped, so only other errors are recorded.
        /// </summary>
        private bool ShouldLogErrorToNewRelic()
        {
            if(Error.Value == null)
            {
                return false;
            }
            
            if (Error.Value.Is<PermissionNotification>())
            {
                return false;
            }

            return true;
        }

        private void LogErrorToNewRelic()
        {
            // The description is wrapped in an Exception because RecordExceptionEvent takes an
            // exception.
            System.Exception nativeDialogError = new System.Exception(_error.Value.Description);
            EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.Error, nativeDialogError);
        }

        /// <summary>
        /// Only stores the values; nothing is shown until ShowDialog reads them.
        /// </summary>
        public override void SetNativeDialogText(DialogType dialogType, string title, string description, string decideLabel, string cancelLabel, string closeLabel)
        {
            _dialogType.Value = dialogType;
            _title.Value = title;
            _description.Value = description;
            _buttonDecideLabel.Value = decideLabel;
            _buttonCancelLabel.Value = cancelLabel;
            _buttonCloseLabel.Value = closeLabel;
        }

        /// <summary>
        /// The upgrade URL opens first when a version is required, and a state change is always
        /// dispatched after it: permission errors go to the permissions screen, anything else
        /// returns to the initial loader.
        /// </summary>
        public void ExecuteDialogOnCallback()
        {
            if(HasNewVersionRequired)
            {
                Application.OpenURL(NewVersionRequired.Value.UpgradeUrl);
            }

            if(Error.Value.Is<PermissionNotification>())
            {
                Dispatch(Triggers.ToPermissions, null);
            }
            else
            {
                Dispatch(Triggers.ToInitialLoader, null);
            }
        }

        /// <summary>
        /// The id string is passed through unchanged; the model interprets it.
        /// </summary>
        public void OnSubmit(string idStr)
        {
            NativeDialogModel.OnSubmit(idStr);
        }

        public void OnCancel(string idStr)
        {
            NativeDialogModel.OnCancel(idStr);
        }
    }
}
