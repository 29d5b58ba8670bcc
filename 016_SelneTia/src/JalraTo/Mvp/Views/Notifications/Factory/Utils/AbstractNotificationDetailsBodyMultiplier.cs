/*
 * Adds a multiplier to the validated body message and exposes it through Multiplier; any long
 * value is accepted, including zero or negative.
 */
namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public abstract class AbstractNotificationDetailsBodyMultiplier : AbstractNotificationDetailsBody, INotificationDetailsBodyMultiplier
    {
        private readonly long _multiplier;

        protected AbstractNotificationDetailsBodyMultiplier(string bodyMessage, long multiplier) : base(bodyMessage) 
        {
            _multiplier = multiplier;
        }

        public long Multiplier { get { return _multiplier; } }
    }
}
