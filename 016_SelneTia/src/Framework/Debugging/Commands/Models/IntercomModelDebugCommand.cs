/*
 * Console commands over the Intercom model. They flip and log the visibility and internal-debug
 * flags, log whether Intercom is enabled, and open the conversation list or the message composer.
 * Each access resolves the model again through the locator.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Intercom;
using Selderen.CommandHandlerSystem;
using SelneTia.Framework.Mvp.Models.Application.Impl;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class IntercomModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Intercom", Description = "Hide or Show Intercom notifications (Intercom must be enabled)")]
        public void ToggleIntercomVisible()
        {
            // Reads the current value and assigns its inverse; there is no separate toggle method,
            // so this command holds both the read and the write.
            Get<IIntercomModel>().IsVisible = !Get<IIntercomModel>().IsVisible;
            // This is a fresh read after the assignment, so it logs whatever the model holds once
            // the setter has run.
            Log.Info(Name, "IsVisible: {0}", Get<IIntercomModel>().IsVisible);
        }

        [CommandHandler(Group = "Intercom", Description = "Toggle internal debugging within Intercom")]
        public void ToggleIntercomDebug()
        {
            // The same read, invert and write pattern as the visibility toggle, applied to
            // IsDebug.
            Get<IIntercomModel>().IsDebug = !Get<IIntercomModel>().IsDebug;
            Log.Info(Name, "IsDebug: {0}", Get<IIntercomModel>().IsDebug);
        }

        [CommandHandler(Group = "Intercom", Description = "Is Intercom enabled")]
        public void PrintIntercomEnabled()
        {
            Log.Info(Name, "IsEnabled: {0}", Get<IIntercomModel>().IsEnabled);
        }

        [CommandHandler(Group = "Intercom", Description = "Is Intercom able to show notifications")]
        public void PrintIntercomVisible()
        {
            Log.Info(Name, "IsVisible: {0}", Get<IIntercomModel>().IsVisible);
        }

        [CommandHandler(Group = "Intercom", Description = "Is Intercom internal debugging enabled")]
        public void PrintIntercomDebug()
        {
            Log.Info(Name, "IsDebug: {0}", Get<IIntercomModel>().IsDebug);
        }

        [CommandHandler(Group = "Intercom", Description = "Show the Intercom conversation list (Intercom must be enabled)")]
        public void ShowIntercomConversationList()
        {
            // Nothing here checks IsEnabled before the call, so whatever the "must be enabled"
            // requirement in the description means, only the model can act on it.
            Get<IIntercomModel>().ShowConversationsList();
        }

        [CommandHandler(Group = "Intercom", Description = "Show the Intercom message composer (Intercom must be enabled)")]
        public void ShowIntercomMessageComposer()
        {
            // Like the conversation list command, this forwards the call without checking
            // IsEnabled first.
            Get<IIntercomModel>().ShowMessageComposer();
        }
    }
}
