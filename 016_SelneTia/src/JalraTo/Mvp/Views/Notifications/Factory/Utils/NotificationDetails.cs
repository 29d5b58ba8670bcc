/*
 * A plain carrier of text and a value that the factories fill and then pass to the view inside the
 * Notification.
 */
namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public class NotificationDetails
    {
        public string PlayerName;
        public string JackpotMessage;
        public string Preposition;
        public string GameName;
        public bool IsHighRoller;
        public long Value;
    }
}
