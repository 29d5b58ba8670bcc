/*
 * Lets the debug console fake jackpot qualification: each command schedules a callback on the
 * CoroutineScheduler. Only when that callback fires does the code check for a current game, then
 * either tell the notifications model to show the qualify or unqualify notification or log a
 * warning. The other three types return fixed values. FakeJackpotTier answers every bet query with
 * 0 or false. LightningLinkJackpotPush builds its win info, winning tier and Lightning Link tier
 * on first access and hands back the same objects afterwards.
 */
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Debugging;
using Selderen.CommandHandlerSystem;
using SelneTia.Framework.Mvp.Views;
using SelneTia.Framework.Utility.Timer;
using SelneTia.JalraTo.Utilities;
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    public class FakeJackpotEligibilityDebugCommand : DebugCommand
    {
        /// <summary>
        /// Resolved through Get on every access rather than held in a field.
        /// </summary>
        ICashmanGameModel GameModel
        {
            get { return Get<ICashmanGameModel>(); }
        }

        bool IsInSlot
        {
            get { return GameModel.HasCurrentGame; }
        }

        [CommandHandler(Group = "Notifications", Name = "QualifyForJackpot")]
        public void FakeQualifyForJackpot()
        {
            // The slot check happens when the timeout fires, not now, so leaving the game during
            // the delay yields the warning instead.
            CoroutineScheduler.Instance.SetTimeout(() => { ShowQualifyNotification(true); }, 3.0f);
        }

        [CommandHandler(Group = "Notifications", Name = "UnqualifyForJackpot")]
        public void FakeUnqualifyForJackpot()
        {
            CoroutineScheduler.Instance.SetTimeout(() => { ShowQualifyNotification(false); }, 3.0f);
        }

        void ShowQualifyNotification(bool qualify)
        {
            // "In slot" here means only that the game model has a current game.
            if (IsInSlot)
            {
                var notificationsModel = Get<ICashmanNotificationsModel>();
                notificationsModel.ShowJackpotQualifyingNotification(qualify);
            }
            else
            {
                Log.Warn(this, "Not currently in slot, so cannot fake Qualification Notifications");
            }
        }
    }

    public class FakeJackpotTier : SelneTia.CyleBex.Domains.Jackpots.v2.ITier
    {
        /// <summary>
        /// Every method ignores its arguments; the Int64.MaxValue and null defaults only matter to
        /// callers that omit them.
        /// </summary>
        public bool DoesQualify(long totalBet)
        {
            return false;
        }

        public long GetTopupForBet(long betPerLine = Int64.MaxValue, int? gameId = null)
        {
            return 0;
        }

        public long GetScaledValueForBet(long betPerLine = Int64.MaxValue, int? gameId = null)
        {
            return 0;
        }

        public long GetScalingFactorForBet(long betPerLine = Int64.MaxValue, int? gameId = null)
        {
            return 0;
        }

        public long GetTotalCurrentValueForBet(long betPerLine = Int64.MaxValue, int? gameId = null)
        {
            return 0;
        }

        /// <summary>
        /// Plain auto-properties with no validation; anything not set in an initializer keeps its
        /// type default.
        /// </summary>
        public JackpotDisplayType DisplayType { get; set; }
        public bool IsScalable { get; set; }
        public LinkType LinkType { get; set; }
        public JackpotTemplateType Type { get; set; }
        public int Position { get; set; }
        public string Name { get; set; }
        public long StartingFund { get; set; }
        public long CurrentValue { get; set; }
        public INotificationThreshold CurrentNotificationThreshold { get; set; }
        public bool HasValidStatus { get; set; }
        public string Hash { get; set; }
        public bool IsLinked { get; set; }
        public bool IsLightningLink { get; set; }
        public System.Collections.Generic.ICollection<IRequirement> Requirements { get; set; }
    }

    class LightningLinkJackpotPush : SelneTia.CyleBex.Integration.Jackpots.v2.IWinInfoNotification
    {
        /// <summary>
        /// The three backing fields start null and are filled lazily by the matching getters.
        /// </summary>
        private SelneTia.CyleBex.DataContracts.IJackpotWinInfo _winInfo;
        private SelneTia.CyleBex.DataContracts.IJackpotTier _winningTier;
        private SelneTia.CyleBex.Domains.Jackpots.v2.ITier _tier;

        /// <summary>
        /// Type, the two Lightning Link flags and DisplayType are constants, independent of the
        /// lazily built objects below.
        /// </summary>
        public JackpotTemplateType Type { get { return JackpotTemplateType.Wap; } }

        public IJackpotWinInfo WinInfo
        {
            get
            {
                if (_winInfo == null)
                {
                    _winInfo = new WapJackpotWinInfo();
                }

                return _winInfo;
            }
        }
        public IJackpotTier WinningTier
        {
            get
            {
                if (_winningTier == null)
                {
                    _winningTier = new FakeLightningLinkJackpotTier();
                }

                return _winningTier;
            }
        }
        public SelneTia.CyleBex.Domains.Jackpots.v2.ITier Tier
        {
            get
            {
                if (_tier == null)
                {
                    // Only DisplayType, LinkType and Name are set. The rest keep their defaults,
                    // so for example IsLightningLink reads false and Requirements is null.
                    _tier = new FakeJackpotTier()
                    {
                        DisplayType = JackpotDisplayType.Normal,
                        LinkType = LinkType.LightningLink,
                        Name = "LL_Tier"
                    };
                }

                return _tier;
            }
        }

        public bool IsLightningLinkJackpot { get { return true; } }
        public bool IsLightningLinkGame { get { return true; } }
        public JackpotDisplayType DisplayType { get { return JackpotDisplayType.Normal; } }
    }

    /// <summary>
    /// Every member is a constant: a WAP tier at position 0 with qualifying bet 1, MaxJackpotAmount
    /// 0 and NotifyWins true.
    /// </summary>
    class FakeLightningLinkJackpotTier : IJackpotTier
    {
        public long QualifyingBet { get { return 1; } }
        public long MaxJackpotAmount { get { return 0; } }
        public string Name { get { return "WAP"; } }
        public bool NotifyWins { get { return true; } }
        public int Position { get { return 0; } }
        public JackpotTemplateType Type { get { return JackpotTemplateType.Wap; } }
    }
}
