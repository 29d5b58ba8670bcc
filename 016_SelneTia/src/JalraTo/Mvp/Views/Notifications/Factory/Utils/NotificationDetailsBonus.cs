/*
 * Header and body text for a bonus notification, built from rich-text size and color tags around
 * the player name, header, jackpot value and jackpot name; the header size must also be non-empty.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public class NotificationDetailsBonus : NotificationDetails
    {
        protected readonly string _sizeHeaderMessage;

        public NotificationDetailsBonus(string playerName, string sizeHeaderMessage, string headerMessage, string colorJackpotValue, string jackpotValue,
                                    string sizeBodyMessage, string bodyMessage, string jackpotColor, string jackpotName)
            : base(playerName, headerMessage, colorJackpotValue, jackpotValue, sizeBodyMessage, bodyMessage, jackpotColor, jackpotName)
        {
            if (string.IsNullOrEmpty(sizeHeaderMessage))
                throw new ArgumentException("The parameter cannot be null", "sizeHeaderMessage");

            _sizeHeaderMessage = sizeHeaderMessage;
        }

        protected override string HeaderTextFormat
        {
            get
            {
                // Formatting the placeholders into themselves yields "{0} <size={1}>{2}</size>";
                // with P1, 80% and won, GetHeaderText gives "P1 <size=80%>won</size>".
                return string.Format("{0} <size={1}>{2}</size>",
                        "{0}", "{1}", "{2}");
            }
        }

        protected override string BodyTextFormat { get { return "<color=#{0}>{1}</color> <size={2}>{3}</size> <b><color=#{4}>{5}</color></b>"; } }

        public override string GetHeaderText()
        {
            return string.Format(HeaderTextFormat, _playerName, _sizeHeaderMessage, _headerMessage);
        }

        public override string GetBodyText()
        {
            // The color arguments are written after a #, so they are passed without one, for
            // example FFD700.
            return string.Format(BodyTextFormat, _colorJackpotValue, _jackpotValue, _sizeBodyMessage, _bodyMessage, _colorJackpot, _jackpotName);
        }
    }
}
