using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Jackpot template: wager range, maximum amount, thresholds and links.
    /// </summary>
    public interface IJackpotTemplate
    {
        int Id { get; }

        JackpotTemplateType Type { get; }

        /// <summary>
        /// MinWager and MaxWager bound the bets that qualify.
        /// </summary>
        long MinWager { get; }

        long MaxWager { get; }

        string NotificationText { get; }

        /// <summary>
        /// Wether a jackpot is scalable or not. If true, notifications thresholds have to be ordinal (not fractional).
        /// Multiple notification thresholds are supported only for scalable jackpots.
        /// </summary>
        bool IsScalable { get; }

        /// <summary>
        /// InitialAmountPercents of this gives the starting fund, e.g. 10 percent of 1000000 is
        /// 100000.
        /// </summary>
        long MaxJackpotAmount { get; }

        JackpotDisplayType DisplayType { get; }

        ICollection<IRequirement> Requirements { get; }

        ICollection<INotificationThreshold> NotificationThresholds { get; }

        string LinkTypeName { get; }

        LinkType LinkType { get; }
    }
}
