/*
 * Reads the jackpot feature settings: an enabled flag, URLs for loading, collecting and reporting
 * wins, an update interval, an initial amount percentage, an automatic-collect flag and a
 * win-notification display interval.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class JackpotConfiguration : IJackpotConfiguration
    {
        /// <summary>
        /// Key names as they appear in the configuration JSON; each is optional.
        /// </summary>
        private const string EnabledKey = "enabled";
        private const string LoadJackpotsUrlKey = "load_jackpots_url";
        private const string UpdateIntervalKey = "update_interval";
        private const string InitialAmountPercentsKey = "initial_amount_percents";
        private const string CollectJackpotsAutomaticallyKey = "collect_jackpots_automatically";
        private const string JackpotsCollectCallUrlKey = "jackpots_collect_call_url";
        private const string JackpotWinUrlKey = "jackpot_win_url";
        private const string WinNotificationsDisplayIntervalKey = "win_notifications_display_interval";

        /// <summary>
        /// Absent booleans stay false, absent ints 0 and absent URLs null, so a configuration
        /// without "enabled" reports Enabled as false.
        /// </summary>
        public bool Enabled { get; private set; }
        public string LoadJackpotsUrl { get; private set; }
        public int UpdateInterval { get; private set; }
        /// <summary>
        /// A whole number with no range check, so values above 100 pass through unchanged.
        /// </summary>
        public int InitialAmountPercents { get; private set; }
        public bool CollectJackpotsAutomatically { get; private set; }
        public string JackpotsCollectCallUrl { get; private set; }
        public string JackpotWinUrl { get; private set; }
        /// <summary>
        /// The only nullable setting: null means the key was absent, which stays distinct from an
        /// explicit 0.
        /// </summary>
        public int? WinNotificationsDisplayInterval { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(EnabledKey))
            {
                Enabled = input[EnabledKey].BooleanValue;
            }
            if (input.Contains(LoadJackpotsUrlKey))
            {
                LoadJackpotsUrl = input[LoadJackpotsUrlKey].StringValue;
            }
            // The value is taken as given; no unit conversion or range check happens here.
            if (input.Contains(UpdateIntervalKey))
            {
                UpdateInterval = input[UpdateIntervalKey].Int32Value;
            }
            if (input.Contains(InitialAmountPercentsKey))
            {
                InitialAmountPercents = input[InitialAmountPercentsKey].Int32Value;
            }
            if (input.Contains(CollectJackpotsAutomaticallyKey))
            {
                // Read as its own flag, independent of Enabled.
                CollectJackpotsAutomatically = input[CollectJackpotsAutomaticallyKey].BooleanValue;
            }
            if (input.Contains(JackpotsCollectCallUrlKey))
            {
                JackpotsCollectCallUrl = input[JackpotsCollectCallUrlKey].StringValue;
            }
            if (input.Contains(JackpotWinUrlKey))
            {
                JackpotWinUrl = input[JackpotWinUrlKey].StringValue;
            }
            if (input.Contains(WinNotificationsDisplayIntervalKey))
            {
                WinNotificationsDisplayInterval = input[WinNotificationsDisplayIntervalKey].Int32Value;
            }
        }
    }
}
