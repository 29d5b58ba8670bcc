/*
 * Builds the price text shown for a store product. For wallet currencies listed in a small table,
 * it replaces the first character of the store's localized price with a fixed symbol. For any
 * other currency it passes the price through unchanged. The IProduct overload looks up the store
 * product by ProductId through the wallet model and hands it to the IStoreProduct overload, which
 * does the replacement.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Core.Components.Payments
{
    public class ProductCurrencyCodeSymbol : IProductCurrencyCodeSymbol
    {
        private ICashmanWalletModel WalletModel { get; set; }
        /// <summary>
        /// Read from the wallet model on every call, so a change of wallet currency applies to the
        /// next price without rebuilding this object.
        /// </summary>
        private string CurrencyCode { get { return WalletModel.CurrencyCode; } }

        private const string CurrencyCodeIndia = "INR";
        private const string CurrencyDisplaySymbolIndia = "Rs";

        private const string CurrencyCodeJapan = "JPY";
        private const string CurrencyDisplaySymbolJapan = "¥";

        private readonly IDictionary<string, string> _replacementCurrencyCodeSymbols = new Dictionary<string, string>
                                                                                           {
                                                                                               {CurrencyCodeIndia,CurrencyDisplaySymbolIndia},
                                                                                               {CurrencyCodeJapan,CurrencyDisplaySymbolJapan}
                                                                                           };
        public ProductCurrencyCodeSymbol(ICashmanWalletModel walletModel)
        {
            WalletModel = walletModel;
        }

        public string GetProductPriceText(SelneTia.CyleBex.Domains.Purchasables.IStoreProduct product)
        {
            string priceText = string.Empty;
            string replacedCurrencyCodeSymbol;

            if (_replacementCurrencyCodeSymbols.TryGetValue(CurrencyCode, out replacedCurrencyCodeSymbol))
            {
                // Only the first character is dropped, so a localized price "X1,200" with an INR
                // wallet becomes "Rs1,200"; a longer prefix keeps everything after its first
                // character.
                priceText = replacedCurrencyCodeSymbol + product.LocalizedPriceString.Substring(1);
            }
            else
            {
                priceText = product.LocalizedPriceString;
            }
            return priceText;
        }
        public string GetProductPriceText(IProduct product)
        {
            SelneTia.CyleBex.Domains.Purchasables.IStoreProduct storeProduct = WalletModel.GetProduct(product.ProductId);
            // A missing product is only logged; the null still goes on to the other overload.
            if (storeProduct == null)
            {
                Log.Debug(this, "storeProduct is null");
            }
            return GetProductPriceText(storeProduct);
        }

    }
}
