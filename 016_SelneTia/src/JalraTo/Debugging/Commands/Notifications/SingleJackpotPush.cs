/*
 * A fake single jackpot notification and the base class of MysteryGiftSingleJackpotPush. Win info,
 * winning tier and tier descriptor are built on first read and cached. Type is Single while
 * DisplayType returns Sap.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class SingleJackpotPush : IWinInfoNotification
    {
        /// <summary>
        /// Protected so that subclass overrides of WinInfo and Tier fill the same cache this class
        /// checks.
        /// </summary>
        protected IJackpotWinInfo _winInfo;
        IJackpotTier _winningTier;
        protected ITier _tier;


        public JackpotTemplateType Type
        {
            get { return JackpotTemplateType.Single; }
        }

        public virtual IJackpotWinInfo WinInfo
        {
            get { return _winInfo ?? (_winInfo = new SingleJackpotWinInfo()); }
        }

        public IJackpotTier WinningTier
        {
            get { return _winningTier ?? (_winningTier = new FakeSingleJackpotTier()); }
        }

        public virtual ITier Tier
        {
            get { return _tier ?? (_tier = new FakeJackpotTier { DisplayType = JackpotDisplayType.Normal, LinkType = LinkType.None, Name = "SingleTier" }); }
        }

        public bool IsLightningLinkJackpot
        {
            get { return false; }
        }

        public bool IsLightningLinkGame
        {
            get { return false; }
        }

        /// <summary>
        /// Virtual; MysteryGiftSingleJackpotPush overrides it to return MysteryGift, while
        /// WinningTier and Type are not virtual and cannot change.
        /// </summary>
        public virtual JackpotDisplayType DisplayType
        {
            get { return JackpotDisplayType.Sap; }
        }
    }
}
