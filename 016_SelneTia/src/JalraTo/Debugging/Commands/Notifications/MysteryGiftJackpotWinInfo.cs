/*
 * A mystery-gift variant of SingleJackpotWinInfo that changes only DisplayType. The base
 * constructor still advances the shared GameId counter.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class MysteryGiftJackpotWinInfo : SingleJackpotWinInfo
    {
        public override JackpotDisplayType DisplayType
        {
            get { return JackpotDisplayType.MysteryGift; }
        }
    }
}
