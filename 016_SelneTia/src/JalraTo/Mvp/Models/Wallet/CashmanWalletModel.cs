/*
 * Adds Cashman-specific parts to the base wallet model. These are a bindable flag a view can set
 * while the balance animates, a check that the displayed balance matches the server balance, and
 * lookups of store products, the currency code and the Cashman catalog from the payments store
 * reader.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.Framework.Mvp.Environment;
using SelneTia.Framework.Mvp.Models.Wallet.Impl;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Wallet
{
    public class CashmanWalletModel : WalletModel, ICashmanWalletModel
    {
        private readonly MutableBindableProperty<bool> _balanceIsAnimating = new MutableBindableProperty<bool>();

        public CashmanWalletModel(IEnvironmentFlags flags) : base(flags)
        {
        }

        /// <summary>
        /// The balances count as synchronized only when the server and displayed values are exactly
        /// equal.
        /// </summary>
        public bool IsBalanceSynchronized { get { return ServerBalance.Value == DisplayBalance.Value; } }

        public string CurrencyCode { get { return CoreTechContext.Payments.StoreReader.CurrencyCode; } }

        /// <summary>
        /// Nothing here sets the flag on its own; a caller sets it to true when an animation starts
        /// and back to false when it ends.
        /// </summary>
        public void SetBalanceAnimating(bool animating)
        {
            _balanceIsAnimating.Value = animating;
        }

        public BindableProperty<bool> BalanceIsAnimating
        {
            get { return _balanceIsAnimating; }
        }

        public IStoreProduct GetProduct(string productId)
        {
            return CoreTechContext.Payments.StoreReader.GetProduct(productId);
        }

        public IEnumerable<IStoreProduct> ProductFromCatalog()
        {
            // Returns only the products in the Cashman catalog.
            return CoreTechContext.Payments.StoreReader.GetProductsFromCatalog(CatalogType.Cashman);
        }
    }
}
