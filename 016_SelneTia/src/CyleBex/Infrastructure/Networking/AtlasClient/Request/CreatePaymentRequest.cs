/*
 * Plain holder for the fields of a payment to create, from provider and product through receipt
 * data to a reference string.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public class CreatePaymentRequest
    {
        public CreatePaymentRequest() { }

        public PaymentsProvider Provider { get; set; }
        public string ProductId { get; set; }
        public string CatalogId { get; set; }
        /// <summary>
        /// A float, so a fractional price is kept only to single precision.
        /// </summary>
        public float Amount { get; set; }
        public string Currency { get; set; }
        public string TransactionId { get; set; }
        public string PurchasedAt { get; set; }
        public string ReceiptData { get; set; }
        public string ReceiptSignature { get; set; }
        public string Ref { get; set; }
    }
}
