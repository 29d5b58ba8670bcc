/*
 * Reads lightning meter values, copying each key only when present so missing numbers stay 0.
 * SpinToWinPercent comes from the "spin_to_win" key as a float. The tier is nullable so that "no
 * tier" can be kept apart from tier 0.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Lightning : ILightning, IJSonReadable
    {
        private const string AmountKey = "amount";
        private const string SpinToWinKey = "spin_to_win";
        private const string SpinToWinIncreaseKey = "spin_to_win_increase";
        private const string TierIdKey = "tier_id";

        public long Amount { get; private set; }
        public long SpinToWinIncrease { get; private set; }
        public float SpinToWinPercent { get; private set; }
        public int? TierId { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(AmountKey))
            {
                Amount = input[AmountKey].Int64Value;
            }

            if (input.Contains(SpinToWinKey))
            {
                SpinToWinPercent = input[SpinToWinKey].SingleValue;
            }

            if (input.Contains(SpinToWinIncreaseKey))
            {
                SpinToWinIncrease = input[SpinToWinIncreaseKey].Int64Value;
            }

            // TierId stays null both when the key is missing and when it holds JSON null; only a
            // real number sets it.
            if (input.Contains(TierIdKey) && !input[TierIdKey].IsNull)
            {
                TierId = input[TierIdKey].Int32Value;
            }
        }
    }
}
