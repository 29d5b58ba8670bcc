/*
 * Describes a store product: its id, localized description, price text, currency code and decimal
 * price.
 */
namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public interface IAppStoreProduct
    {
        string ProductId { get; }
        string LocalizedDescription { get; }
        string LocalizedPriceString { get; }
        string LocalizedCurrencyCode { get; }
        decimal LocalizedPrice { get; }
    }
}
