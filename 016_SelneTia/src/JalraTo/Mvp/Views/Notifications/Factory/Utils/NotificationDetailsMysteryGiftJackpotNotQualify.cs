/*
 * Body for a jackpot the player did not qualify for, appending the bold jackpot name and an
 * exclamation mark; the jackpot name must be non-empty.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public class NotificationDetailsMysteryGiftJackpotNotQualify : NotificationDetailsBody
    {
        protected readonly string _jackpotName;

        public NotificationDetailsMysteryGiftJackpotNotQualify(string bodyMessage, string jackpotName)
            : base(bodyMessage)
        {
            if(string.IsNullOrEmpty(jackpotName))
                throw new ArgumentException("The parameter cannot be null", "jackpotName");

            _jackpotName = jackpotName;
        }

        protected override string BodyTextFormat { get { return "{0} <b>{1}</b>!"; } }

        public override string GetBodyText()
        {
            // For example, "Better luck on" and "Grand" give "Better luck on <b>Grand</b>!".
            return string.Format(BodyTextFormat, _bodyMessage, _jackpotName);
        }
    }
}
