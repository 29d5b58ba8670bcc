/*
 * Debug console commands that open the native select and submit dialogs, each with a message alone
 * or with a title and message. Each command logs the attempt and logs the result from the callback
 * the dialog invokes. Start sends three fixed label strings to SetLabel; none of the dialog
 * commands call it themselves.
 */
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.Framework.Debugging;
using SelneTia.CyleBex.Core.Logging;
using Selderen.CommandHandlerSystem;

namespace SelneTia.JalraTo.Debugging.Commands.Rewards
{
    public class DebugNativeDialogAlertCommands : DebugCommand
    {
        /// <summary>
        /// Resolved with Get on each access, so Start and each command get whatever instance is
        /// registered at that time.
        /// </summary>
        ICashmanNativeDialog CashmanNativeDialog
        {
            get { return Get<ICashmanNativeDialog>(); }
        }

        void Start()
        {
            CashmanNativeDialog.SetLabel("decideLabel", "cancelLabel", "closeLabel");
        }

        [CommandHandler(Group = "Native Dialog", Description = "NativeShowSelectDialog")]
        public void NativeShowSelectDialog()
        {
            Log.Debug(this, "try NativeShowSelectDialog");
            // The result is only visible through this callback's log line; the command itself
            // returns nothing.
            CashmanNativeDialog.ShowSelectDialog("NativeShowSelectDialog", (result) =>
            {
                Log.Debug(this, "NativeShowSelectDialog ok:{0}", result);
            });
        }

        [CommandHandler(Group = "Native Dialog", Description = "NativeShowSelectDialogAndTitle")]
        public void NativeShowSelectDialogAndTitle()
        {
            Log.Debug(this, "try NativeShowSelectDialogAndTitle");
            CashmanNativeDialog.ShowSelectDialog("NativeShowSelectDialogAndTitle title", "NativeShowSelectDialogAndTitle message", (result) =>
            {
                Log.Debug(this, "NativeShowSelectDialogAndTitle ok:{0}", result);
            });
        }

        [CommandHandler(Group = "Native Dialog", Description = "NativeShowSubmitDialog")]
        public void NativeShowSubmitDialog()
        {
            Log.Debug(this, "try NativeShowSubmitDialog");
            CashmanNativeDialog.ShowSubmitDialog("NativeShowSubmitDialog", (result) =>
            {
                Log.Debug(this, "NativeShowSubmitDialog ok:{0}", result);
            });
        }

        [CommandHandler(Group = "Native Dialog", Description = "NativeShowSubmitDialogAndTitle")]
        public void NativeShowSubmitDialogAndTitle()
        {
            // These log and dialog strings drop the Native prefix, so search logs for
            // ShowSubmitDialogAndTitle.
            Log.Debug(this, "try ShowSubmitDialogAndTitle");
            CashmanNativeDialog.ShowSubmitDialog("ShowSubmitDialogAndTitle title", "ShowSubmitDialogAndTitle message", (result) =>
            {
                Log.Debug(this, "ShowSubmitDialogAndTitle ok:{0}", result);
            });
        }
    }
}
