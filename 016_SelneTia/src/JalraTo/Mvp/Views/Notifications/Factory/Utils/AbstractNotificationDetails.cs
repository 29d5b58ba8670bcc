/*
 * Adds a player name and a header message to the validated body and leaves header formatting to
 * subclasses. The base constructor runs first, so an empty body is rejected before the name or
 * header are checked.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public abstract class AbstractNotificationDetails : AbstractNotificationDetailsBody, INotificationDetails
    {
        protected readonly string _playerName;
        protected readonly string _headerMessage;

        /// <summary>
        /// Format string that a subclass fills in GetHeaderText from its own fields.
        /// </summary>
        protected abstract string HeaderTextFormat { get; }

        protected AbstractNotificationDetails(string playerName, string headerMessage, string bodyMessage)
            : base(bodyMessage)
        {
            if (string.IsNullOrEmpty(playerName)) 
                throw new ArgumentException("The parameter cannot be null or empty", "playerName");

            if (string.IsNullOrEmpty(headerMessage)) 
                throw new ArgumentException("The parameter cannot be null or empty", "headerMessage");

            _playerName = playerName;
            _headerMessage = headerMessage;
        }

        public abstract string GetHeaderText();
    }
}
