/*
 * The single jackpot push used by the mystery-gift command. It overrides display type, win info
 * and tier, caching the last two in the base class's protected fields, while Type and WinningTier
 * keep the base's Single values.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class MysteryGiftSingleJackpotPush : SingleJackpotPush
    {
        public override JackpotDisplayType DisplayType
        {
            get { return JackpotDisplayType.MysteryGift; }
        }

        public override IJackpotWinInfo WinInfo
        {
            // Assigning the inherited _winInfo means later reads return the same instance.
            get { return _winInfo ?? (_winInfo = new MysteryGiftJackpotWinInfo()); }
        }

        public override ITier Tier
        {
            get { return _tier ?? (_tier = new FakeJackpotTier { DisplayType = JackpotDisplayType.MysteryGift, LinkType = LinkType.None, Name = "MG_Tier" }); }
        }
    }
}
