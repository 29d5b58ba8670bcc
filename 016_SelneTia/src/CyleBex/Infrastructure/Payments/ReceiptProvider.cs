/*
 * Store that issued a purchase receipt; Unknown is the first member and so the default value.
 */
namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public enum ReceiptProvider
    {
        Unknown,
        AppStore,
        GooglePlay,
        Amazon
    }
}
