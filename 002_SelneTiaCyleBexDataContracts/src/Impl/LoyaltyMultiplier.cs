/*
 * Reads a float multiplier tied to a loyalty level id. Both keys are read without a Contains
 * check, so both must be present.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LoyaltyMultiplier : ILoyaltyMultiplier, IJSonReadable
    {
        public int LoyaltyLevelId { get; private set; }
        public float Value { get; private set; }

        public void Read(IJSonObject input)
        {
            LoyaltyLevelId = input["loyalty_level_id"].Int32Value;
            Value = input["value"].SingleValue;
        }
    }
}
