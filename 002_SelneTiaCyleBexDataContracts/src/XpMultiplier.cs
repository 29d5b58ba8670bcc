/*
 * Reads a multiplier value and the XP needed for it from JSON, both read without checking that the
 * keys exist.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    public class XpMultiplier : IXpMultiplier, IJSonReadable
    {
        public void Read(IJSonObject input)
        {
            Value = input["value"].SingleValue;
            XpRequired = input["xp_required"].Int64Value;
        }

        public float Value { get; private set; }

        public long XpRequired { get; private set; }
    }
}
