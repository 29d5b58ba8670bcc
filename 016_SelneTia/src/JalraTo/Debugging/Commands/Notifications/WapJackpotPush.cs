/*
 * A fake WAP jackpot notification: Type and DisplayType are Wap, and both Lightning Link flags are
 * false. Win info, winning tier and a tier descriptor named WapTier are built on first read and
 * then reused, so each push holds one of each.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class WapJackpotPush : IWinInfoNotification
    {
        IJackpotWinInfo _winInfo;
        IJackpotTier _winningTier;
        ITier _tier;


        public JackpotTemplateType Type
        {
            get { return JackpotTemplateType.Wap; }
        }

        public IJackpotWinInfo WinInfo
        {
            // The first read constructs a WapJackpotWinInfo and advances its static counter, which
            // decides the GameId that instance reports.
            get { return _winInfo ?? (_winInfo = new WapJackpotWinInfo()); }
        }

        public IJackpotTier WinningTier
        {
            get { return _winningTier ?? (_winningTier = new WapJackpotTier()); }
        }

        public ITier Tier
        {
            get { return _tier ?? (_tier = new FakeJackpotTier {DisplayType = JackpotDisplayType.Normal, LinkType = LinkType.None, Name = "WapTier"}); }
        }

        public bool IsLightningLinkJackpot
        {
            get { return false; }
        }

        public bool IsLightningLinkGame
        {
            get { return false; }
        }

        public JackpotDisplayType DisplayType
        {
            get { return JackpotDisplayType.Wap; }
        }
    }
}
