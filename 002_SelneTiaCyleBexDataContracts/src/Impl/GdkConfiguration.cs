/*
 * Reads bet, spin, feature-win and recovery-log settings for the Gdk layer from JSON.
 * full_logging_enabled, place_bet_url and settle_bet_url are required. Every other key is optional
 * and leaves its property at the type default when missing, except ProcessSpinUrl, which falls
 * back to an empty string.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class GdkConfiguration : IGdkConfiguration
    {
        private const string JackpotValueModifierEnabledKey = "jackpot_value_modifier_enabled";
        private const string JackpotValueModiferKey = "jackpot_value_modifer";
        private const string FullLoggingEnabledKey = "full_logging_enabled";
        private const string PlaceBetUrlKey = "place_bet_url";
        private const string SettleBetUrlKey = "settle_bet_url";
        private const string ProcessSpinUrlKey = "process_spin_url";
        private const string FeatureWinUrlKey = "feature_win_url";
        private const string GdkRecoveryLogEnabledKey = "gdk_recovery_log_enabled";
        private const string GdkRecoveryLogUrlKey = "gdk_recovery_log_url";

        public bool FullLoggingEnabled { get; private set; }

        public string PlaceBetUrl { get; private set; }

        public string SettleBetUrl { get; private set; }

        public string ProcessSpinUrl { get; private set; }

        public bool JackpotValueModifierEnabled { get; private set; }

        public double JackpotValueModifer { get; private set; }

        public string FeatureWinUrl { get; private set; }

        public bool GdkRecoveryLogEnabled { get; private set; }

        public string GdkRecoveryLogUrl { get; private set; }

        public void Read(IJSonObject input)
        {
            // These three keys have no presence check.
            FullLoggingEnabled = input[FullLoggingEnabledKey].BooleanValue;
            PlaceBetUrl = input[PlaceBetUrlKey].StringValue;
            SettleBetUrl = input[SettleBetUrlKey].StringValue;
            // An absent key yields "" rather than null, unlike FeatureWinUrl and
            // GdkRecoveryLogUrl, which stay null when their keys are missing.
            ProcessSpinUrl = input.Contains(ProcessSpinUrlKey) ? input[ProcessSpinUrlKey].StringValue : "";

            // The two jackpot modifier keys are also guarded against explicit JSON null, so an
            // absent or null value leaves false and 0.0.
            if (input.Contains(JackpotValueModifierEnabledKey) && !input[JackpotValueModifierEnabledKey].IsNull)
            {
                JackpotValueModifierEnabled = input[JackpotValueModifierEnabledKey].BooleanValue;
            }

            if (input.Contains(JackpotValueModiferKey) && !input[JackpotValueModiferKey].IsNull)
            {
                // Read as a double, so fractional modifiers such as 1.5 are kept as given.
                JackpotValueModifer = input[JackpotValueModiferKey].DoubleValue;
            }

            if (input.Contains(FeatureWinUrlKey))
            {
                FeatureWinUrl = input[FeatureWinUrlKey].StringValue;
            }

            // The recovery-log keys are checked for presence only, not for JSON null.
            if (input.Contains(GdkRecoveryLogEnabledKey))
            {
                GdkRecoveryLogEnabled = input[GdkRecoveryLogEnabledKey].BooleanValue;
            }

            if (input.Contains(GdkRecoveryLogUrlKey))
            {
                GdkRecoveryLogUrl = input[GdkRecoveryLogUrlKey].StringValue;
            }
        }
    }
}
