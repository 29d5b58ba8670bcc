/*
 * Fakes an SAP jackpot win for the cashman jackpots model so its win notification can be triggered
 * from the debug console. The command defers ShowNotification, which creates a new SAPJackpotPush
 * and passes it to FakeJackpotWinPush. The push lazily creates its SAP win info, its SAP tier and
 * a domain tier named SapTier the first time each is read. Apart from GameId, which tracks how
 * many win infos were built, all values are fixed.
 */
namespace SelneTia.Framework.Debug.Commands.Notifications
{
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Integration.Jackpots.v2;
    using Mvp.Models.Jackpots;
    using Selderen.CommandHandlerSystem;
    using Utility.Timer;

    internal class SAPJackpotPush : IWinInfoNotification
    {
        public JackpotTemplateType Type
        {
            get { return JackpotTemplateType.SAP; }
        }

        /// <summary>
        /// Built on first access and then cached in the field, so one push exposes a single win
        /// info and constructs it at most once.
        /// </summary>
        public IJackpotWinInfo WinInfo
        {
            get { return _winInfo ?? (_winInfo = new SAPJackpotWinInfo()); }
        }

        public IJackpotTier WinningTier
        {
            get { return _winningTier ?? (_winningTier = new SAPJackpotTier()); }
        }

        /// <summary>
        /// Not Lightning Link, which matches the None link type on the domain tier.
        /// </summary>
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
            get { return _tier ?? (_tier = new SelneTia.JalraTo.Debugging.Commands.Notifications.FakeJackpotTier { DisplayType = JackpotDisplayType.Normal, LinkType = LinkType.None, Name = "SapTier" }); }
        }

        private SelneTia.CyleBex.Domains.Jackpots.v2.ITier _tier;

        private IJackpotWinInfo _winInfo;
        private IJackpotTier _winningTier;
    }

    /// <summary>
    /// Stateless tier with the SAP name and type, position 0, and a maximum amount and qualifying
    /// bet of zero.
    /// </summary>
    internal class SAPJackpotTier : IJackpotTier
    {
        public long MaxJackpotAmount
        {
            get { return 00; }
        }

        public string Name
        {
            get { return "SAP"; }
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
            get { return JackpotTemplateType.SAP; }
        }

        public long QualifyingBet { get { return 0; } }
    }

    internal class SAPJackpotWinInfo : IJackpotWinInfo
    {
        /// <summary>
        /// Counts constructions across all instances and is never reset. GameId reads it.
        /// </summary>
        static int _counter = 0;
        public SAPJackpotWinInfo()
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

        /// <summary>
        /// The numeric value of the SAP template enum member, so it follows Type rather than a
        /// literal.
        /// </summary>
        public int TemplateId
        {
            get { return (int)JackpotTemplateType.SAP; }
        }

        public int GameId
        {
            // Odd counts give 15 and even counts give 1. For example, once a third win info is
            // built, every instance reports 15.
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
        /// Uses the Sap display type, while the domain tier built in SAPJackpotPush stays Normal.
        /// </summary>
        public JackpotDisplayType DisplayType { get { return JackpotDisplayType.Sap; } }
        public string ProfileName { get { return Name; } }
        public IBadge Badge { get { return null; } }
        public float? ScalableMultiplier { get { return null; } }
        public int? AvatarId { get { return null; } }
    }


    public class FakeSAPJackpotNotificationDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Fake SAP jackpot notification")]
        public void FakeSAPJackpotNotification()
        {
            // Schedules ShowNotification through SetTimeout with an argument of 3 instead of
            // calling it directly.
            this.SetTimeout(ShowNotification, 3);
        }

        private void ShowNotification()
        {
            var jackpotsModel = Locator.Get<SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel>();
            jackpotsModel.FakeJackpotWinPush(new SAPJackpotPush());
        }
    }
}
