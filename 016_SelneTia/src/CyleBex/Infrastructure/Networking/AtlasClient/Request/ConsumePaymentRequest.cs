namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    /// <summary>
    /// Receipt data for a purchase whose payment is still unconsumed.
    /// </summary>
    public class ConsumePaymentRequest
    {
        public ConsumePaymentRequest() { }

        /// <summary>
        /// The provider selects how the receipt and signature fields are read.
        /// </summary>
        public PaymentsProvider Provider { get; set; }

        public string ReceiptData { get; set; }
        public string ProductId { get; set; }
        public string TransactionId { get; set; }
        public string PurchasedAt { get; set; }
        public string ReceiptSignature { get; set; }
        /// <summary>
        /// Currency of the price, and the catalog and offer the product was bought from.
        /// </summary>
        public string CurrencyCode { get; set; }
        public string OfferId { get; set; }
        public string CatalogId { get; set; }
    }
}
