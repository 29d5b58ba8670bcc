/*
 * A fake SAP jackpot notification for FakeJackpotWinPush. Its flags and types are constants. The
 * win info, winning tier and tier descriptor are created on first read and cached in private
 * fields, so repeated reads return the same objects.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class SAPJackpotPush : IWinInfoNotification
    {
        IJackpotWinInfo _winInfo;
        IJackpotTier _winningTier;
        ITier _tier;


        public JackpotTemplateType Type
        {
            get { return JackpotTemplateType.Sap; }
        }

        public IJackpotWinInfo WinInfo
        {
            // The first read constructs a SAPJackpotWinInfo, which advances that class's static
            // counter and with it the GameId. Later reads reuse the same instance.
            get { return _winInfo ?? (_winInfo = new SAPJackpotWinInfo()); }
        }

        public IJackpotTier WinningTier
        {
            get { return _winningTier ?? (_winningTier = new FakeSAPJackpotTier()); }
        }

        public ITier Tier
        {
            // The tier descriptor uses display type Normal and link type None, which differ from
            // the push's own Sap display type.
            get { return _tier ?? (_tier = new FakeJackpotTier {DisplayType = JackpotDisplayType.Normal, LinkType = LinkType.None, Name = "SapTier"}); }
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
            get { return JackpotDisplayType.Sap; }
        }
    }
}
