/*
 * Store purchase errors with implicit values starting at 0. Unknown is therefore the default, and
 * reordering the members changes their numbers.
 */
namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public enum AppStoreError
    {
        Unknown,
        NotInitialised,
        PurchasingUnavailable,
        NoProductsAvailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        AppNotKnown
    }
}
