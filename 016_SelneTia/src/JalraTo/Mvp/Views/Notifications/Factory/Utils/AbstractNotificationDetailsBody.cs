/*
 * Holds a body message that must be non-empty, throwing ArgumentException for null or empty, and
 * lets subclasses supply both the format string and how GetBodyText fills it.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public abstract class AbstractNotificationDetailsBody : INotificationDetailsBody
    {
        protected readonly string _bodyMessage;

        protected AbstractNotificationDetailsBody(string bodyMessage)
        {
            if (string.IsNullOrEmpty(bodyMessage)) 
                throw new ArgumentException("The parameter cannot be null or empty", "bodyMessage");

            _bodyMessage = bodyMessage;
        }

        protected abstract string BodyTextFormat { get; }

        public abstract string GetBodyText ();
    }
}
