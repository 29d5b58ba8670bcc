/*
 * Plainest body: the format "{0}" returns the validated body message unchanged, so "Welcome" gives
 * "Welcome".
 */
namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public class NotificationDetailsBody : AbstractNotificationDetailsBody
    {
        public NotificationDetailsBody (string bodyMessage) : base (bodyMessage) { }

        protected override string BodyTextFormat { get { return "{0}"; } }

        public override string GetBodyText()
        {
            return string.Format(BodyTextFormat, _bodyMessage);
        }
    }
}
