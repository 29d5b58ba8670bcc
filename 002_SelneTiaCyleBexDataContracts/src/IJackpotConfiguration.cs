using System;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Jackpot polling, collection and notification settings.
    /// </summary>
    public interface IJackpotConfiguration
    {
        /// <summary>
        /// If true, mobile gets jackpots updates and displays them
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// URL that is used for GET jackpot data
        /// </summary>
        string LoadJackpotsUrl { get; }

        /// <summary>
        /// How often do we need to update jackpots data, in milliseconds.
        /// </summary>
        int UpdateInterval { get; }

        /// <summary>
        /// Percentage of ProgressiveJackpotTemplate.MaxJackpotAmount that is a starting fund for a jackpot.
        /// </summary>
        int InitialAmountPercents { get; }

        /// <summary>
        /// Should we collect the jackpot as soon as we receive a notification a jackpot is won
        /// </summary>
        bool CollectJackpotsAutomatically { get; }

        /// <summary>
        /// The url for collecting jackpots
        /// </summary>
        string JackpotsCollectCallUrl { get; }

        /// <summary>
        /// The url for informing the backend that an in-game jackpot win was triggered
        /// </summary>
        string JackpotWinUrl { get; }

        /// <summary>
        /// How often do we want to show jackpot win notifications, in milliseconds.
        /// </summary>
        Nullable<int> WinNotificationsDisplayInterval { get; }
    }
}
