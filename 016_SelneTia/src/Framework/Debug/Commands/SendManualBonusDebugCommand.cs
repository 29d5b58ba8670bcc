/*
 * Debug command that publishes a hand-built manual bonus through the DataRouterComponent,
 * alongside three fixed bonus types that implement the manual bonus contracts. Each bonus class
 * answers every property with a constant: ready, not collected, no multipliers, and an empty
 * notification title, reference and profile. Each also has its own id, amount, display name, text
 * and type string. The command creates only ManualOtherBonus.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Integration.Routing;
    using Selderen.CommandHandlerSystem;

    public class SendManualBonusDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Send a manual bonus of some type")]
        public void SendManualBonus()
        {
            // A new instance is made on each call. It is declared as IManualOtherBonus, which
            // fixes the compile-time type that Publish sees.
            IManualOtherBonus b = new ManualOtherBonus();
            // Looks the router up with GetComponent on each call, so a DataRouterComponent must be
            // attached where GetComponent searches.
            GetComponent<DataRouterComponent>().Publish(b);
        }
    }

    /// <summary>
    /// Fixed weekly VIP bonus: id 4567, amount 9923930, type string manual_vip_weekly_bonus.
    /// </summary>
    class ManualVipWeeklyBonus : IManualVipWeeklyBonus
    {
        /// <summary>
        /// Explicit interface implementation, so Type can be reached only through an IBonus
        /// reference, not on the class itself.
        /// </summary>
        BonusType IBonus.Type
        {
            get { return BonusType.ManualVipWeeklyBonus; }
        }

        /// <summary>
        /// Both multiplier lists are null rather than empty, so enumerating them without a null
        /// check throws.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ILeaguesMultiplier> LeaguesMultipliers { get { return null; } }
        public string LocalisedNotificationText { get { return string.Empty; } }
        public string LocalisedNotificationTitle { get { return string.Empty; } }
        public string BannerText { get { return string.Empty; } }

        public string NotificationTitle
        {
            get { return string.Empty; }
        }

        public string NotificationRef
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Always ready and never collected.
        /// </summary>
        public bool IsReady
        {
            get { return true; }
        }

        public string NotificationProfile
        {
            get { return string.Empty; }
        }

        public int Id { get { return 4567; } }
        public long Amount { get { return 9923930; } }
        public string DisplayName { get { return "Weekly VIP bonus"; } }
        public System.Collections.Generic.IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get { return null; } }
        public bool IsCollected { get { return false; } }
        public string NotificationText { get { return "Your weekly VIP bonus"; } }

        public string TypeString
        {
            get { return "manual_vip_weekly_bonus"; }
        }
    }

    /// <summary>
    /// Fixed discretionary VIP bonus: id 2345, amount 938234, type string
    /// manual_vip_discretionary_bonus. Otherwise it is shaped like the weekly bonus.
    /// </summary>
    class ManualVipDiscretionaryBonus : IManualVipDiscretionaryBonus
    {
        BonusType IBonus.Type
        {
            get { return BonusType.ManualVipDiscretionaryBonus; }
        }

        public System.Collections.Generic.IEnumerable<ILeaguesMultiplier> LeaguesMultipliers { get { return null; } }
        public string LocalisedNotificationText { get { return string.Empty; } }
        public string LocalisedNotificationTitle { get { return string.Empty; } }
        public string BannerText { get { return string.Empty; } }

        public string NotificationTitle
        {
            get { return string.Empty; }
        }

        public string NotificationRef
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

        public int Id { get { return 2345; } }
        public long Amount { get { return 938234; } }
        public string DisplayName { get { return "Discretionary bonus"; } }
        public System.Collections.Generic.IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get { return null; } }
        public bool IsCollected { get { return false; } }
        public string NotificationText { get { return "A very disceretionary bonus!"; } }

        public string TypeString
        {
            get { return "manual_vip_discretionary_bonus"; }
        }
    }

    /// <summary>
    /// The bonus the command sends: id 1234, amount 100045, type string manual_other_bonus.
    /// </summary>
    class ManualOtherBonus : IManualOtherBonus
    {
        BonusType IBonus.Type
        {
            get { return BonusType.ManualOtherBonus; }
        }

        public System.Collections.Generic.IEnumerable<ILeaguesMultiplier> LeaguesMultipliers { get { return null; } }
        /// <summary>
        /// The localised title and text are empty, while the plain NotificationText is set.
        /// </summary>
        public string LocalisedNotificationText { get { return string.Empty; } }
        public string LocalisedNotificationTitle { get { return string.Empty; } }
        public string BannerText { get { return string.Empty; } }

        public string NotificationTitle
        {
            get { return string.Empty; }
        }

        public string NotificationRef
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

        /// <summary>
        /// The id is constant, so repeated sends publish bonuses with the same id, 1234.
        /// </summary>
        public int Id { get { return 1234; } }
        public long Amount { get { return 100045; } }
        public string DisplayName { get { return "The best display in the world"; } }
        public System.Collections.Generic.IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get { return null; } }
        public bool IsCollected { get { return false; } }
        public string NotificationText { get { return "This is another manual bonus"; } }

        public string TypeString
        {
            get { return "manual_other_bonus"; }
        }
    }
}
