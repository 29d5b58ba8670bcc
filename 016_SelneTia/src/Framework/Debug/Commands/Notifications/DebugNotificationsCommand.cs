/*
 * Debug command that reads the registration id from the INotificationsService core-tech component
 * and writes it to the info log. A null id formats as an empty string, so the log line still
 * appears.
 */
namespace SelneTia.Framework.Debug.Commands.Notifications
{
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.Integration.Notifications;
    using Selderen.CommandHandlerSystem;

    public class DebugNotificationsCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Notifications Registration Id")]
        public void NotificationsRegistrationId()
        {
            var notificationsFactory = Locator.GetCoreTechComponent<INotificationsService>();
            Log.Info(this, string.Format("Notifications Registration Id: {0}", notificationsFactory.RegistrationId));
        }
    }
}
