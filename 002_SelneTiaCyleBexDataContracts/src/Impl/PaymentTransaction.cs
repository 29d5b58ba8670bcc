/*
 * Reads a payment transaction result into read-only properties. Each value is copied only when its
 * key is present, so absent fields keep type defaults. Awards can arrive in two shapes: a single
 * award described by fields on the transaction object itself, or an awards array. Both paths build
 * their entries through Award.Create. When neither shape appears, Awards stays null.
 */
using CodeTitans.JSon;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Impl {
    /// <remarks>Note that this is internal right now; we probably don't want to expose this to client code for payment purposes for a while.</remarks>
    internal class PaymentTransaction : IPaymentTransaction, IJSonReadable {
        private const string AmountKey = "amount";
        private const string CurrencyKey = "currency";
        private const string SandboxKey = "sandbox";
        private const string TransactionIdKey = "transaction_id";
        private const string ProductIdKey = "product_id";
        private const string TransactionWasKey = "transaction_was";
        private const string MultiplierIdKey = "multiplier_id";
        private const string AmountInCentsKey = "amount_in_cents";
        private const string AwardsKey = "awards";
        private const string AwardTypeKey = "type";

        public float Amount { get; private set; }
        public string Currency { get; private set; }
        public bool Sandbox { get; private set; }
        public string TransactionId { get; private set; }
        public string ProductId { get; private set; }
        public bool TransactionWas { get; private set; }
        public string MultiplierId { get; private set; }
        public float AmountInCents { get; private set; }
        public IEnumerable<IAward> Awards { get; private set; }
        
        public void Read(IJSonObject input) {
            // Amount and AmountInCents are both read as floats from separate keys. Neither is
            // derived from the other.
            if (input.Contains(AmountKey))
                Amount = input[AmountKey].SingleValue;
            if (input.Contains(CurrencyKey))
                Currency = input[CurrencyKey].StringValue;
            if (input.Contains(SandboxKey))
                Sandbox = input[SandboxKey].BooleanValue;
            if (input.Contains(TransactionIdKey))
                TransactionId = input[TransactionIdKey].StringValue;
            if (input.Contains(ProductIdKey))
                ProductId = input[ProductIdKey].StringValue;
            if (input.Contains(TransactionWasKey))
                TransactionWas = input[TransactionWasKey].BooleanValue;
            if (input.Contains(MultiplierIdKey))
                MultiplierId = input[MultiplierIdKey].StringValue;
            if (input.Contains(AmountInCentsKey))
                AmountInCents = input[AmountInCentsKey].SingleValue;
            // A top-level type key is what signals the embedded single-award shape.
            if (input.Contains(AwardTypeKey)) {
                // sometimes Awards is in the format awards: { type: foo,  amount: 1234},
                // in other times, it is in the format awards: [{ type: foo,  amount: 1234}, { type: bar, amount: 5678 }],
                // oh well...
                var list = new List<IAward>();
                var onlyAward = CreateAwardUsingEmbeddedInformation(input);
                // A null result from the helper is not added, so Awards can end up as an empty
                // list here.
                if (onlyAward != null) {
                    list.Add(onlyAward);
                }
                Awards = list;
            }
            // This runs after the single-award branch. If both shapes are present, the array
            // result replaces the list built above.
            if (input.Contains(AwardsKey) && input[AwardsKey].IsArray) {
                var award = new List<IAward>();
                // Each array item is passed to Award.Create in order. Entries are not filtered for
                // null here.
                foreach (IJSonObject awardJson in input[AwardsKey].ArrayItems) {
                    award.Add(Award.Create(awardJson));
                }
                Awards = award;
            }
        }

        /// <summary>
        /// Wraps Award.Create on the whole transaction object, whose own fields describe the award.
        /// </summary>
        private IAward CreateAwardUsingEmbeddedInformation(IJSonObject input) {
            return Award.Create(input);
        }
    }
}
