/*
 * Store catalog contracts. IStoreProduct adds availability, catalog id, an upsale product and
 * localized price to IProduct. The reader looks products up by id, store id and catalog type, and
 * the writer loads catalog data and sets localized prices. ShopUpdated and CurrencyCodeUpdated use
 * the EventHandler pattern.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Purchasables {
	public interface IStoreProduct : IProduct {
		bool IsProductAvailable { get; }
		
		string CatalogId { get; }

		IStoreProduct UpsaleProduct { get; }

		string LocalizedPriceString { get; }

		/// <summary>
		/// OfferId is the only property in these interfaces with a public setter.
		/// </summary>
		string OfferId { get; set; }

		bool IsPricePoint { get; }

		IPrice PriceLocalized { get; }

		void Update(string localizedPriceString, string localizedCurrencyCode, decimal localizedPrice);
	}

	public interface IStoreReader {	
		
		/// <summary>
		/// catalogId is optional and defaults to null.
		/// </summary>
		IStoreProduct GetProductWithStoreAndCatalogId(string productId, string catalogId = null);

		ICollection<IStoreProduct> GetStoreProducts(string storeProductid);

		IStoreProduct GetProduct(string productId);

		/// <summary>
		/// Omitting type passes CatalogType.PRODUCT.
		/// </summary>
		ICollection<IStoreProduct> GetProductsFromCatalog(CatalogType type=CatalogType.PRODUCT);

		ICollection<string> StoreProductsIds { get; }

		//Events
		event EventHandler ShopUpdated;

		event EventHandler CurrencyCodeUpdated;

		string CurrencyCode { get; }
	}

	public interface IStoreWriter : IStoreReader {
		/// <summary>
		/// catalogTypes defaults to null when omitted.
		/// </summary>
		void UpdateStore(ICatalogData catalogData, IEnumerable<CatalogType> catalogTypes=null);

		void UpdateLocalizationForProduct(string productId, string priceString, string currency, decimal price); 
	}
}
