/*
 * Console command in the Notifications group that logs the notifications registration id held by
 * the core tech context, read at the moment of the call.
 */
using SelneTia.CyleBex.Core.Logging;
using Facebook.Unity;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex;
using SelneTia.Framework.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    public class DebugNotificationsCommand : DebugCommand
    {
        [CommandHandler(Group = "Notifications", Name = "RegistrationId")]
        public void NotificationsRegistrationId()
        {
            Log.Info(this, "Notifications Registration Id: " + GetCoreTechContext().Notifications.RegistrationId);
        }
    }
}
