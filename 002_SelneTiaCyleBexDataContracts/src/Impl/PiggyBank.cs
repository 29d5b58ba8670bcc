/*
 * Reads a piggy bank description into read-only properties. Each value is copied only when its key
 * exists, so a sparse object leaves the rest at type defaults (zero or null). The nested catalog
 * is parsed by a new Catalog instance through its own Read. PiggyBankUpdate reads the same
 * current_balance, current_perc_balance and display_level keys.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    /// <remarks>Note that this is internal right now; we probably don't want to expose this to client code for payment purposes for a while.</remarks>
    internal class PiggyBank : IPiggyBank, IJSonReadable {
        private const string IdKey = "id";
        private const string NameKey = "name";
        private const string UnlockLevelKey = "unlock_level";
        private const string SeedAmountKey = "seed_amount";
        private const string CurrentBalanceKey = "current_balance";
        /// <summary>
        /// The percentage balance is stored as a float. Nothing here scales it or checks its range.
        /// </summary>
        private const string CurrentPercBalanceKey = "current_perc_balance";
        private const string DisplayLevelKey = "display_level";
        private const string DisplayTextKey = "display_text";
        private const string CatalogKey = "catalog";
        public int Id { get; private set; }
        public string Name { get; private set; }
        public int UnlockLevel { get; private set; }
        public long SeedAmount { get; private set; }
        public long CurrentBalance { get; private set; }
        public float CurrentPercBalance { get; private set; }
        public string DisplayLevel { get; private set; }
        public string DisplayText { get; private set; }
        public ICatalog Catalog { get; private set; }

        /// <summary>
        /// Calling Read again on the same instance overwrites only the fields whose keys are
        /// present. The others keep their earlier values.
        /// </summary>
        public void Read(IJSonObject input) {
            if (input.Contains(IdKey))
                Id = input[IdKey].Int32Value;
            if (input.Contains(NameKey))
                Name = input[NameKey].StringValue;
            if (input.Contains(UnlockLevelKey))
                UnlockLevel = input[UnlockLevelKey].Int32Value;
            if (input.Contains(SeedAmountKey))
                SeedAmount = input[SeedAmountKey].Int64Value;
            if (input.Contains(CurrentBalanceKey))
                CurrentBalance = input[CurrentBalanceKey].Int64Value;
            if (input.Contains(CurrentPercBalanceKey))
                CurrentPercBalance = input[CurrentPercBalanceKey].SingleValue;
            if (input.Contains(DisplayLevelKey))
                DisplayLevel = input[DisplayLevelKey].StringValue;
            if (input.Contains(DisplayTextKey))
                DisplayText = input[DisplayTextKey].StringValue;
            // The catalog is built and fully read before it is assigned, so Catalog is never set
            // to a half-read object. Without the key it stays null.
            if (input.Contains(CatalogKey)) {
                var catalog = new Catalog();
                catalog.Read(input[CatalogKey]);
                Catalog = catalog;
            }
        }
    }
}
