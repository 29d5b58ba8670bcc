/*
 * Reads the settings of a bet warning popup from a flat JSON object. Each field is optional and
 * keeps its default (false, 0 or 0L) when its key is missing.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class BetWarningPopup : IBetWarningPopup, IJSonReadable
    {
        private const string EnabledKey = "enabled";
        private const string BalancePercentKey = "balance_percent";
        private const string LifetimeShowCountKey = "lifetime_show_count";
        private const string CooldownKey = "cooldown";
        private const string MaxXpValueKey = "max_xp_value";

        public bool Enabled { get; private set; }
        public float BalancePercent { get; private set; }
        public int LifeTimeShowCount { get; private set; }
        public int Cooldown { get; private set; }
        public long MaxXpValue { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(EnabledKey))
            {
                Enabled = input[EnabledKey].BooleanValue;
            }
            if (input.Contains(BalancePercentKey))
            {
                // Read as a float and stored as given, with no scaling here.
                BalancePercent = input[BalancePercentKey].SingleValue;
            }
            if (input.Contains(LifetimeShowCountKey))
            {
                LifeTimeShowCount = input[LifetimeShowCountKey].Int32Value;
            }
            if (input.Contains(CooldownKey))
            {
                Cooldown = input[CooldownKey].Int32Value;
            }
            if (input.Contains(MaxXpValueKey))
            {
                // Read as a 64-bit value, unlike the 32-bit show count and cooldown.
                MaxXpValue = input[MaxXpValueKey].Int64Value;
            }
        }
    }
}
