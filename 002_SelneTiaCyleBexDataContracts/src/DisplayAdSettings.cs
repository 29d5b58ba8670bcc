/*
 * Reads display ad settings from a JSON object: two optional strings, an enabled flag and a
 * cooldown given in seconds.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    internal class DisplayAdSettings : IDisplayAdSettings, IJSonReadable
    {
        private const string ApiKeyKey = "app_key";
        private const string IdentifierKey = "placement_name";
        private const string CoolDownPeriodKey = "cooldown_period";
        private const string EnabledKey = "displayad_enabled";

        public void Read(IJSonObject input)
        {
            if(input.Contains(ApiKeyKey))
                ApiKey = input[ApiKeyKey].StringValue;

            if (input.Contains(IdentifierKey))
                Identifier = input[IdentifierKey].StringValue;

            // Enabled is reassigned on every Read: a missing key yields false, and the value is
            // read only after Contains succeeds.
            Enabled = input.Contains(EnabledKey) && input[EnabledKey].BooleanValue;

            // Seconds become a TimeSpan, so 90 gives 1:30; without the key CoolDown keeps its
            // prior value, zero when fresh.
            if (input.Contains(CoolDownPeriodKey))
                CoolDown = TimeSpan.FromSeconds(input[CoolDownPeriodKey].DoubleValue);
        }

        public string ApiKey { get; private set; }
        public TimeSpan CoolDown { get; private set; }
        public bool Enabled { get; private set; }
        public string Identifier { get; private set; }
    }
}
