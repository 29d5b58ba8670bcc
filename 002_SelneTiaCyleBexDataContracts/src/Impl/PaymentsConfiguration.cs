/*
 * Reads the required payment resumption flag and the optional initialisation_product id, which
 * stays null when its key is missing.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class PaymentsConfiguration : IPaymentsConfiguration
    {
        private const string ProductIdKey = "initialisation_product";

        public bool ResumptionEnabled { get; private set; }

        public string ProductId { get; private set; }

        public void Read(IJSonObject input)
        {
            ResumptionEnabled = input["resumption_enabled"].BooleanValue;

            if (input.Contains(ProductIdKey))
            {
                ProductId = input[ProductIdKey].StringValue;
            }
        }
    }
}
