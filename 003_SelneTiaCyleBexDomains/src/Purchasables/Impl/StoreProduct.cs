/*
 * Wraps a catalog product for the store, passing most properties straight through and adding the
 * catalog id, an optional upsale product, an offer id and localized price data. The localized
 * fields stay empty and IsProductAvailable stays false until Update supplies a localized price.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Purchasables.Impl {
	internal class StoreProduct : IStoreProduct {
		private readonly IProduct _product;

		private string _offerId;

		public string Id { get { return _product.Id; } }

		public string ProductId { get { return _product.ProductId; } }

		public ProductType Type { get { return _product.Type; } }

		public string Name { get { return _product.Name; } }

		public string Description { get { return _product.Description; } }

		public string MetaUrl { get { return _product.MetaUrl; } }

		public long GameAmount { get { return _product.GameAmount; } }

		public long OldGameAmount { get { return _product.OldGameAmount; } }

		public long CoinBonusAmountPercent { get { return _product.CoinBonusAmountPercent; } }

		public string GameCurrency { get { return _product.GameCurrency; } }

		public long LoyaltyPoints { get { return _product.LoyaltyPoints; } }

		public bool IsBestValue { get { return _product.IsBestValue; } }

		public bool IsMostPopular { get { return _product.IsMostPopular; } }

		public IPrice Price { get { return _product.Price; } }

		public IEnumerable<IPrice> AdditionalPrices { get { return _product.AdditionalPrices; } }

		public bool IsFirstTimeDeposit { get { return _product.IsFirstTimeDeposit; } }

		public bool IsFreeTrial { get { return _product.IsFreeTrial; } }

		public System.TimeSpan FreeTrialLength { get { return _product.FreeTrialLength; } }

		public float BonusPercent { get { return _product.BonusPercent; } }

		/// <summary>
		/// Price points use the wrapped product's own store id; other products fall back to
		/// ProductId, e.g. a product with a null StoreProductId reports its ProductId.
		/// </summary>
		public string StoreProductId { get { return IsPricePoint ? _product.StoreProductId : ProductId; } }

		public IEnumerable<IAward> Awards { get { return _product.Awards; } }

		public bool IsProductAvailable { get; private set; }

		public string CatalogId { get; private set; }

		public IStoreProduct UpsaleProduct { get; set; }

		public string LocalizedPriceString { get; private set; }

		public IPrice PriceLocalized { get; private set; }

		public string OfferId
		{
			get { return _offerId; }
			// An upsale attached before this call receives the same offer id; one attached
			// afterwards keeps its own.
			set
			{
				_offerId = value;
				if (UpsaleProduct != null) {
					UpsaleProduct.OfferId = _offerId;
				}
			}
		}

		public bool IsPricePoint { get; private set; }
		
		public void Update(string localizedPriceString, string localizedCurrencyCode, decimal localizedPrice) {
			IsProductAvailable = true;
			LocalizedPriceString = localizedPriceString;
			// The decimal price goes through Price, so the stored amount becomes single precision.
			PriceLocalized = new Price(localizedCurrencyCode, localizedPrice);
		}

		public StoreProduct(string catalogId, IProduct product) {
			_product = product;
			CatalogId = catalogId;
			UpsaleProduct = null;
			// Decided once from the wrapped product; any non-null store id, even an empty one,
			// makes this a price point.
			IsPricePoint = product.StoreProductId != null;
		}
	}
}
