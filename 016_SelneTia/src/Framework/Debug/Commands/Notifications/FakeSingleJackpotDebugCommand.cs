/*
 * Fakes a single-type jackpot win and feeds it to the cashman jackpots model, so a tester can see
 * the win notification on demand. The command's timeout calls ShowNotification, which constructs a
 * SingleJackpotPush and pushes it with FakeJackpotWinPush. The push builds its
 * SingleJackpotWinInfo, its SingleJackpotTier and a domain tier named SingleTier lazily and keeps
 * them. Every value is fixed except GameId, which alternates with a static count of the win infos
 * created.
 */
namespace SelneTia.Framework.Debug.Commands.Notifications
{
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Integration.Jackpots.v2;
    using Mvp.Models.Jackpots;
    using Selderen.CommandHandlerSystem;
    using Utility.Timer;

    /// <summary>
    /// Reports the Single template type and neither a Lightning Link jackpot nor a Lightning Link
    /// game.
    /// </summary>
    internal class SingleJackpotPush : IWinInfoNotification
    {
        public JackpotTemplateType Type
        {
            get { return JackpotTemplateType.Single; }
        }

        /// <summary>
        /// Null until first read. The first read constructs the win info, which also raises the
        /// shared counter, and later reads return that same object.
        /// </summary>
        public IJackpotWinInfo WinInfo
        {
            get { return _winInfo ?? (_winInfo = new SingleJackpotWinInfo()); }
        }

        public IJackpotTier WinningTier
        {
            get { return _winningTier ?? (_winningTier = new SingleJackpotTier()); }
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
            get { return _tier ?? (_tier = new SelneTia.JalraTo.Debugging.Commands.Notifications.FakeJackpotTier { DisplayType = JackpotDisplayType.Normal, LinkType = LinkType.None, Name = "SingleTier" }); }
        }

        private SelneTia.CyleBex.Domains.Jackpots.v2.ITier _tier;

        private IJackpotWinInfo _winInfo;
        private IJackpotTier _winningTier;
    }

    /// <summary>
    /// Tier with constant answers: the SINGLE name, the Single type, position 0, and a maximum
    /// amount and qualifying bet of zero.
    /// </summary>
    internal class SingleJackpotTier : IJackpotTier
    {
        public long MaxJackpotAmount
        {
            get { return 00; }
        }

        public string Name
        {
            get { return "SINGLE"; }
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
            get { return JackpotTemplateType.Single; }
        }

        public long QualifyingBet { get { return 0; } }
    }

    internal class SingleJackpotWinInfo : IJackpotWinInfo
    {
        /// <summary>
        /// Shared by every instance, only ever incremented and never reset.
        /// </summary>
        static int _counter = 0;
        public SingleJackpotWinInfo()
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
            // Chooses by the parity of the shared counter when read. For example, a count of 4
            // gives 1 and a count of 5 gives 15.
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
        /// Normal display type, the same as the domain tier's DisplayType.
        /// </summary>
        public JackpotDisplayType DisplayType { get { return JackpotDisplayType.Normal; } }
        /// <summary>
        /// Returns Name, so the profile name and the name never differ.
        /// </summary>
        public string ProfileName { get { return Name; } }
        public IBadge Badge { get { return null; } }
        public float? ScalableMultiplier { get { return null; } }
        public int? AvatarId { get { return null; } }
    }


    public class FakeSingleJackpotNotificationDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Fake single jackpot notification")]
        public void FakeSingleJackpotNotification()
        {
            // Hands ShowNotification to SetTimeout with an argument of 3 rather than running it
            // inside the command call.
            this.SetTimeout(ShowNotification, 3);
        }

        private void ShowNotification()
        {
            var jackpotsModel = Locator.Get<SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel>();
            jackpotsModel.FakeJackpotWinPush(new SingleJackpotPush());
        }
    }
}
