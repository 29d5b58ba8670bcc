/*
 * A fake Wap-typed jackpot notification for the Walking Dead command. It differs from
 * WapJackpotPush only in its win info class and its tier descriptor name. Each sub-object,
 * including a separate WapJackpotTier, is created on first read and cached for later reads.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class WalkingDeadJackpotPush : IWinInfoNotification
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
            // Created lazily, so each push holds exactly one WapWalkingDeadJackpotWinInfo, made
            // when the model first reads this property.
            get { return _winInfo ?? (_winInfo = new WapWalkingDeadJackpotWinInfo()); }
        }

        public IJackpotTier WinningTier
        {
            get { return _winningTier ?? (_winningTier = new WapJackpotTier()); }
        }

        public ITier Tier
        {
            get { return _tier ?? (_tier = new FakeJackpotTier {DisplayType = JackpotDisplayType.Normal, LinkType = LinkType.None, Name = "WD2_Tier"}); }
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
