/*
 * Body text is just the body message through "{0}"; the multiplier can be read from Multiplier but
 * is not placed in this text.
 */
namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public class NotificationDetailsBodyMultiplier : AbstractNotificationDetailsBodyMultiplier
    {
        public NotificationDetailsBodyMultiplier (string bodyMessage, long multiplier) : base (bodyMessage, multiplier) { }

        protected override string BodyTextFormat { get { return "{0}"; } }

        public override string GetBodyText()
        {
            return string.Format(BodyTextFormat, _bodyMessage);
        }
    }
}
