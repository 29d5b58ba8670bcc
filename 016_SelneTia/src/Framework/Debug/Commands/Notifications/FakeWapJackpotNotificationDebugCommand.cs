/*
 * Fakes a WAP jackpot win and passes it to the cashman jackpots model, to show its win
 * notification without a live jackpot. The command defers ShowNotification, which creates a
 * WapJackpotPush and gives it to FakeJackpotWinPush. WapJackpotPush creates its WapJackpotWinInfo,
 * its WapJackpotTier and a domain tier named WapTier on first read, and caches each one.
 * WapJackpotWinInfo is also the win info of the Lightning Link push, so both pushes advance the
 * same static counter.
 */
namespace SelneTia.Framework.Debug.Commands.Notifications
{
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Integration.Jackpots.v2;
    using Mvp.Models.Jackpots;
    using Selderen.CommandHandlerSystem;
    using Utility.Timer;

    internal class WapJackpotPush : IWinInfoNotification
    {
        public JackpotTemplateType Type
        {
            get { return JackpotTemplateType.WAP; }
        }

        /// <summary>
        /// Lazy: the first read creates and stores the win info, raising its counter once. Later
        /// reads reuse it.
        /// </summary>
        public IJackpotWinInfo WinInfo
        {
            get { return _winInfo ?? (_winInfo = new WapJackpotWinInfo()); }
        }

        public IJackpotTier WinningTier
        {
            get { return _winningTier ?? (_winningTier = new WapJackpotTier()); }
        }

        public bool IsLightningLinkJackpot
        {
            get { return false; }
        }

        public bool IsLightningLinkGame { get { return false; } }

        /// <summary>
        /// The winning tier as the jackpot domain names it; a fake one, made once per push.
        /// </summary>
        public SelneTia.CyleBex.Domains.Jackpots.v2.ITier Tier
        {
            get { return _tier ?? (_tier = new SelneTia.JalraTo.Debugging.Commands.Notifications.FakeJackpotTier { DisplayType = JackpotDisplayType.Normal, LinkType = LinkType.None, Name = "WapTier" }); }
        }

        private SelneTia.CyleBex.Domains.Jackpots.v2.ITier _tier;

        private IJackpotWinInfo _winInfo;
        private IJackpotTier _winningTier;
    }

    /// <summary>
    /// Stateless tier that returns the WAP name and type, position 0, and amounts of zero.
    /// </summary>
    internal class WapJackpotTier : IJackpotTier
    {
        public long MaxJackpotAmount
        {
            get { return 00; }
        }

        public string Name
        {
            get { return "WAP"; }
        }

        public bool NotifyWins
        {
            get { return true; }
        }

        public int Position
        {
            get { return 0; }
        }

        public JackpotTemplateType Type
        {
            get { return JackpotTemplateType.WAP; }
        }

        public long QualifyingBet { get { return 0; } }
    }

    internal class WapJackpotWinInfo : IJackpotWinInfo
    {
        /// <summary>
        /// Static and never reset, so it counts every WapJackpotWinInfo ever built, whichever push
        /// built it.
        /// </summary>
        static int _counter = 0;
        public WapJackpotWinInfo()
        {
            ++_counter;
        }

        public string Name
        {
            get { return "Kitty K."; }
        }

        public string Image
        {
            get { return "http://placekitten.com/g/200/200"; }
        }

        public long Value
        {
            get { return 1000000; }
        }

        public string PlatformAccountId
        {
            get { return "0"; }
        }

        public int TemplateId
        {
            get { return 0; }
        }

        public int GameId
        {
            // An even count gives 1 and an odd count gives 15. For example, starting from 0, once
            // one WAP push and one Lightning Link push have read WinInfo, the count is 2 and both
            // report GameId 1.
            get { return _counter % 2 == 0 ? 1 : 15; }
        }

        public int Position
        {
            get { return 1; }
        }

        public bool ShouldNotify
        {
            get { return true; }
        }

        public bool IsCurrentUser
        {
            get { return false; }
        }

        public long? Multiplier { get { return null; } }
        /// <summary>
        /// Uses the Wap display type, although the domain tier built in WapJackpotPush says Normal.
        /// </summary>
        public JackpotDisplayType DisplayType { get { return JackpotDisplayType.Wap; } }
        public string ProfileName { get { return Name; } }
        public IBadge Badge { get { return null; } }
        public float? ScalableMultiplier { get { return null; } }
        public int? AvatarId { get { return null; } }
    }

    public class FakeWapJackpotNotificationDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Fake single jackpot notification")]
        public void FakeWapJackpotNotification()
        {
            // Defers ShowNotification via SetTimeout with an argument of 3 instead of calling it
            // inline.
            this.SetTimeout(ShowNotification, 3);
        }

        private void ShowNotification()
        {
            var jackpotsModel = Locator.Get<SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel>();
            jackpotsModel.FakeJackpotWinPush(new WapJackpotPush());
        }
    }
}
