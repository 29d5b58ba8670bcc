namespace SelneTia.CyleBex.Infrastructure.Payments
{
    /// <summary>
    /// Receipt data that is verified through IReceiptVerifier.
    /// </summary>
    public interface IAppStoreTransaction
    {
        IAppStoreProduct Product { get; }

        string TransactionId { get; }
        string Receipt { get; }
        string ReceiptSignature { get; }
        /// <summary>
        /// The store that issued the receipt.
        /// </summary>
        ReceiptProvider ReceiptProvider { get; }
    }
}
