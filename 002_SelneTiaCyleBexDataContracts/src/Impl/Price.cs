using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {

    /// <remarks>Note that this is internal right now; we probably don't want to expose this to client code for payment purposes for a while.</remarks>
    internal class Price : IPrice, IJSonReadable {
        private const string AmountKey = "amount";
        private const string CurrencyKey = "currency";

        public float Amount { get; private set; }
        public string Currency { get; private set; }
        
        /// <summary>
        /// Missing keys leave Amount at 0 and Currency at null.
        /// </summary>
        public void Read(IJSonObject input) {
            if (input.Contains(AmountKey))
                Amount = input[AmountKey].SingleValue;
            if (input.Contains(CurrencyKey))
                Currency = input[CurrencyKey].StringValue;
        }
    }
}
