/*
 * Body for a qualifying mystery gift jackpot, placing the multiplier with an X suffix at a larger
 * size between the message and the bold jackpot name; the jackpot name must be non-empty.
 */
using System;
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public class NotificationDetailsMysteryGiftJackpotQualify : AbstractNotificationDetailsBodyMultiplier
    {
        protected readonly string _jackpotName;

        public NotificationDetailsMysteryGiftJackpotQualify(string bodyMessage, string jackpotName, long multiplier)
            : base(bodyMessage, multiplier)
        {
            if (string.IsNullOrEmpty(jackpotName))
                throw new ArgumentException("The parameter cannot be null", "jackpotName");

            _jackpotName = jackpotName;
        }

        protected override string BodyTextFormat { get { return "<size=90%>{0} <b><size=140%>{1}X<size=90%> {2}</b>!"; } }

        public override string GetBodyText()
        {
            // With "You get", 3 and "Grand" the result is "<size=90%>You get
            // <b><size=140%>3X<size=90%> Grand</b>!".
            return string.Format(BodyTextFormat, _bodyMessage, Multiplier, _jackpotName);
        }
    }
}
