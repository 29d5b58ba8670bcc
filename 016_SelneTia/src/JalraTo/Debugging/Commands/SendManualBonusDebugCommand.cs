/*
 * Debug command that publishes a hand-built manual bonus on the core tech context's router, plus
 * three internal stubs for manual bonus interfaces. Each stub returns fixed values: an id, an
 * amount, display, notification and type strings, and the matching BonusType. Each one is ready
 * and not collected, and has empty title, reference, banner, profile and localised fields. The
 * handler sends ManualOtherBonus, and the VIP weekly and discretionary stubs follow the same shape
 * with their own values.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Debugging;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands
{
    /// <summary>
    /// The handler is registered as ManualBonus in the Bonuses group, and each call builds and
    /// publishes a new ManualOtherBonus.
    /// </summary>
    public class SendManualBonusDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Bonuses", Name = "ManualBonus")]
        public void SendManualBonus()
        {
            IManualOtherBonus manualOtherBonus = new ManualOtherBonus();
            // The generic argument is the interface IManualOtherBonus, not the concrete class, so
            // the message is published under the interface type.
            GetCoreTechContext().Router.Publish<IManualOtherBonus>(manualOtherBonus);
        }
    }

    /// <summary>
    /// Stub for IManualVipWeeklyBonus with id 4567 and amount 9923930.
    /// </summary>
    internal class ManualVipWeeklyBonus : IManualVipWeeklyBonus
    {
        public string NotificationTitle
        {
            get { return string.Empty; }
        }

        public string NotificationRef
        {
            get { return string.Empty; }
        }

        public string BannerText
        {
            get { return string.Empty; }
        }

        public bool IsReady
        {
            get { return true; }
        }

        public string NotificationProfile
        {
            get { return string.Empty; }
        }

        public int Id
        {
            get { return 4567; }
        }

        public long Amount
        {
            get { return 9923930; }
        }

        public string DisplayName
        {
            get { return "Weekly VIP bonus"; }
        }

        /// <summary>
        /// Returns null, unlike LeaguesMultipliers below and the Facebook stub, which return empty
        /// lists, so code reading it must allow for null.
        /// </summary>
        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers
        {
            get { return null; }
        }

        public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers
        {
            get { return new List<ILeaguesMultiplier>(); }
        }

        public bool IsCollected
        {
            get { return false; }
        }

        public string NotificationText
        {
            get { return "Your weekly VIP bonus"; }
        }

        public string TypeString
        {
            get { return "manual_vip_weekly_bonus"; }
        }

        /// <summary>
        /// Explicit implementation, so the type is readable only through IBonus.
        /// </summary>
        BonusType IBonus.Type
        {
            get { return BonusType.ManualVipWeeklyBonus; }
        }

        /// <summary>
        /// The localised strings here are empty rather than null, unlike the auto-properties in the
        /// Facebook stub.
        /// </summary>
        public string LocalisedNotificationText
        {
            get { return string.Empty; }
        }

        public string LocalisedNotificationTitle
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// Stub for IManualVipDiscretionaryBonus with id 2345 and amount 938234. Apart from its strings
    /// and BonusType, it matches the weekly stub.
    /// </summary>
    internal class ManualVipDiscretionaryBonus : IManualVipDiscretionaryBonus
    {
        public string NotificationTitle
        {
            get { return string.Empty; }
        }

        public string NotificationRef
        {
            get { return string.Empty; }
        }

        public string BannerText
        {
            get { return string.Empty; }
        }

        public bool IsReady
        {
            get { return true; }
        }

        public string NotificationProfile
        {
            get { return string.Empty; }
        }

        public int Id
        {
            get { return 2345; }
        }

        public long Amount
        {
            get { return 938234; }
        }

        public string DisplayName
        {
            get { return "Discretionary bonus"; }
        }

        /// <summary>
        /// Also returns null rather than an empty list.
        /// </summary>
        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers
        {
            get { return null; }
        }

        public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers
        {
            get { return new List<ILeaguesMultiplier>(); }
        }

        public bool IsCollected
        {
            get { return false; }
        }

        public string NotificationText
        {
            get { return "A very disceretionary bonus!"; }
        }

        public string TypeString
        {
            get { return "manual_vip_discretionary_bonus"; }
        }

        /// <summary>
        /// Explicit implementation, so the type is readable only through IBonus.
        /// </summary>
        BonusType IBonus.Type
        {
            get { return BonusType.ManualVipDiscretionaryBonus; }
        }

        public string LocalisedNotificationText
        {
            get { return string.Empty; }
        }

        public string LocalisedNotificationTitle
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// The stub the handler publishes, with id 1234, amount 100045 and BonusType.ManualOtherBonus.
    /// </summary>
    internal class ManualOtherBonus : IManualOtherBonus
    {
        public string NotificationTitle
        {
            get { return string.Empty; }
        }

        public string NotificationRef
        {
            get { return string.Empty; }
        }

        public string BannerText
        {
            get { return string.Empty; }
        }

        public bool IsReady
        {
            get { return true; }
        }

        public string NotificationProfile
        {
            get { return string.Empty; }
        }

        public int Id
        {
            get { return 1234; }
        }

        public long Amount
        {
            get { return 100045; }
        }

        public string DisplayName
        {
            get { return "The best display in the world"; }
        }

        /// <summary>
        /// Returns null, like the two VIP stubs.
        /// </summary>
        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers
        {
            get { return null; }
        }

        public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers
        {
            get { return new List<ILeaguesMultiplier>(); }
        }

        public bool IsCollected
        {
            get { return false; }
        }

        public string NotificationText
        {
            get { return "This is another manual bonus"; }
        }

        public string TypeString
        {
            get { return "manual_other_bonus"; }
        }

        /// <summary>
        /// Explicit implementation, so the type is readable only through IBonus.
        /// </summary>
        BonusType IBonus.Type
        {
            get { return BonusType.ManualOtherBonus; }
        }

        public string LocalisedNotificationText
        {
            get { return string.Empty; }
        }

        public string LocalisedNotificationTitle
        {
            get { return string.Empty; }
        }
    }
}
