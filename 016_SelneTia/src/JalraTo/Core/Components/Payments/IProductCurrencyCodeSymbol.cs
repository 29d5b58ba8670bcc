using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Core.Components.Payments
{
    /// <summary>
    /// Price labels of products, with the currency sign the wallet's currency calls for.
    /// </summary>
    public interface IProductCurrencyCodeSymbol
    {
        string GetProductPriceText(SelneTia.CyleBex.Domains.Purchasables.IStoreProduct product);
        string GetProductPriceText(IProduct product);
    }
}
