/*
 * Reads the global vault's value, last spin and compensation flag from a JSON object.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class GlobalVault : IJSonReadable, IGlobalVault
    {
        private const string ValueKey = "value";
        private const string LastSpinKey = "last_spin";
        private const string AwardCompensationKey = "award_compensation";

        public int Value { get; private set; }
        public int LastSpin { get; private set; }
        public bool AwardCompensation { get; private set; }
        
        public void Read(IJSonObject input)
        {
            // Each field is set only when its key is present. Missing keys leave 0 or false on a
            // fresh instance and keep older values on a reused one.
            if (input.Contains(ValueKey))
                Value = input[ValueKey].Int32Value;
            if (input.Contains(LastSpinKey))
                LastSpin = input[LastSpinKey].Int32Value;
            if (input.Contains(AwardCompensationKey))
                AwardCompensation = input[AwardCompensationKey].BooleanValue;
        }
    }
}
