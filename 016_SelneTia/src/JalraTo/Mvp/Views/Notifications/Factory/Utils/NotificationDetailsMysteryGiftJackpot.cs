/*
 * Header and body text for a mystery gift jackpot. It extends the bonus details with a colored
 * jackpot name in the header, and both the color and that name must be non-empty. The header
 * format is rebuilt around them.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils
{
    public class NotificationDetailsMysteryGiftJackpot : NotificationDetailsBonus
    {
        protected readonly string _colorHeaderJackpotName;
        protected readonly string _jackpotHeaderName;

        public NotificationDetailsMysteryGiftJackpot(string playerName, string sizeHeaderMessage, string headerMessage, string colorHeaderJackpotName, string jackpotHeaderName,
                                             string colorJackpotValue, string jackpotValue, string sizeBodyMessage, string bodyMessage,
                                             string colorJackpot, string jackpotName)
            : base(playerName, sizeHeaderMessage, headerMessage, colorJackpotValue, jackpotValue, sizeBodyMessage, bodyMessage, colorJackpot, jackpotName)
        {

            if (string.IsNullOrEmpty(colorHeaderJackpotName))
                throw new ArgumentException("The parameter cannot be null", "colorHeaderJackpotName");

            if (string.IsNullOrEmpty(jackpotHeaderName))
                throw new ArgumentException("The parameter cannot be null", "jackpotHeaderName");

            _colorHeaderJackpotName = colorHeaderJackpotName;
            _jackpotHeaderName = jackpotHeaderName;
        }

        protected override string HeaderTextFormat
        {
            get
            {
                // Concatenation gives "{0}<size={1}> {2}</size><color=#{3}> {4}!</color>", with
                // the space between name and message inside the size tag; P1, 80%, won the, FFD700
                // and Grand produce "P1<size=80%> won the</size><color=#FFD700> Grand!</color>".
                return string.Format("{0}{1}{2}{3}{4}{5}{6}", "{0}", "<size={1}>", " ", "{2}", "</size>", "<color=#{3}>", " {4}!</color>");
            }
        }

        /// <summary>
        /// Same layout as the bonus body: colored value, sized message, then a bold colored jackpot
        /// name.
        /// </summary>
        protected override string BodyTextFormat { get { return "<color=#{0}>{1}</color> <size={2}>{3}</size> <b><color=#{4}>{5}</color></b>"; } }

        public override string GetHeaderText()
        {
            // The argument order must match the format indexes: name, size, message, header color,
            // header jackpot name.
            return string.Format(HeaderTextFormat, _playerName, _sizeHeaderMessage, _headerMessage, _colorHeaderJackpotName, _jackpotHeaderName);
        }

        public override string GetBodyText()
        {
            return string.Format(BodyTextFormat, _colorJackpotValue, _jackpotValue, _sizeBodyMessage, _bodyMessage, _colorJackpot, _jackpotName);
        }
    }
}
