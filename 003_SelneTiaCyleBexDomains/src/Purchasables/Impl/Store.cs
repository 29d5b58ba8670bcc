using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Purchasables.Impl {
	/// <summary>
	/// Class to contain and update the list of store products.
	/// </summary>
	public class Store : IStoreWriter, IStoreReader{
		private const string DefaultCurrencyCode = "USD";

		#region private vars
		/// <summary>
		/// A private read-only property. Has the
		/// current catalog type store products.
		/// </summary>
		private IDictionary<CatalogType, IEnumerable<IStoreProduct>> _storeProducts {
			get;
		} = new Dictionary<CatalogType, IEnumerable<IStoreProduct>>();

		/// <summary>
		/// A temporary private var used to cache store product IDs that
		/// are extracted from the store products. Very important for
		/// processor speed.
		/// </summary>
		private ICollection<string> _storeProductIds;

		/// <summary>
		/// A private var that handles if products
		/// are extracted from the current catalog.
		/// </summary>
		private IEnumerable<IStoreProduct> _allProducts {
			get {
				List<IStoreProduct> products = new List<IStoreProduct>();

				// Each entry holds one catalog type's products, in the order the catalog listed
				// them.
				var storeProductsList = _storeProducts.SelectMany(arg => {
					return arg.Value;
				});
				foreach(var product in storeProductsList) {
					products.Add(product);
					// Upsale products are flattened in after their parent, so lookups by id also
					// find them.
					if(product.UpsaleProduct != null) {
						products.Add(product.UpsaleProduct);
					}
				}
				return products;
			}
		}

		/// <summary>
		/// Set currency code.
		/// </summary>
		private string _currencyCode = "USD";

		#endregion

		#region private classes
		/// <summary>
		/// Comparator for store products using
		/// the StoreProductId as the comparitor value.
		/// </summary>
		private class ProductComparator : IEqualityComparer<IStoreProduct> {
			public bool Equals(IStoreProduct x, IStoreProduct y) {
				// Two nulls count as equal so that Distinct treats them as one item.
				if (x == null && y == null) { return true; }
				if (x == null) { return false; }
				if (y == null) { return false; }
				return x.StoreProductId == y.StoreProductId;
			}

			public int GetHashCode(IStoreProduct obj) {
				// The hash is the length of the id, so ids of equal length share a bucket. That is
				// still consistent with Equals, and a null id maps to 0.
				return obj.StoreProductId == null ? 0 : obj.StoreProductId.Count();
			}
		}

		// Used for eliminating duplidate store products from the current product list.
		private static readonly IEqualityComparer<IStoreProduct> Comparator = new ProductComparator();
		#endregion


		/// <summary>
		/// Get a product from a catalog using a store product Id
		/// and catalog ID.
		/// </summary>
		/// <param name="productId">Product ID to find on the current list of catalog products.</param>
		/// <param name="catalogId">Catalog ID to check in the list of store products.</param>
		/// <returns>A store product from a catalog.</returns>
		public IStoreProduct GetProductWithStoreAndCatalogId(String productId, string catalogId = null) {
			// The first match wins. A product comes before its upsale, and catalog types come in
			// dictionary order. A null catalogId matches any catalog.
			return _allProducts
				.FirstOrDefault(p => p.StoreProductId == productId && (catalogId == null || p.CatalogId == catalogId));
		}

		/// <summary>
		/// Get a product from a catalog using a product Id.
		/// </summary>
		/// <param name="productId">Product ID to find on the current list of catalog products.</param>
		/// <returns>A store product from a catalog.</returns>
		public IStoreProduct GetProduct(String productId) {
			return _allProducts
				.FirstOrDefault(p => p.ProductId == productId);
		}

		/// <summary>
		/// Get a the price points from from all of the catalogs using
		/// the store product Id.
		/// </summary>
		/// <param name="storeProductid">Store Product ID to find on the current list of catalog products.</param>
		/// <returns>A store product from a catalog.</returns>
		public ICollection<IStoreProduct> GetStoreProducts(string storeProductid) {
			// The same store id can appear in several catalogs, and as an upsale, so every match
			// is returned.
			return _allProducts
				.Where(arg => arg.StoreProductId == storeProductid)
				.ToArray();
		}

		/// <summary>
		/// Get all of the products from a catalog category type.
		/// </summary>
		/// <param name="type">The CatalogType to retrieve.</param>
		/// <returns>A list of the current Store Products</returns>
		public ICollection<IStoreProduct> GetProductsFromCatalog(CatalogType type) {

			// An unknown type gives an empty collection, not null, after logging a warning.
			if(!_storeProducts.ContainsKey(type)) {
				Log.Warn(this, "Unknown CatalogType type: {0}", type);
				return new Collection<IStoreProduct>();
			}
			return _storeProducts[type].ToArray();
		}

		/// <summary>
		/// Get all of the Store Product IDs.
		/// </summary>
		/// <returns>The list of current Store Product IDs.</returns>
		public ICollection<string> StoreProductsIds {
			get {
				// This builds the cache lazily. It is refilled on every catalog update, but
				// RemoveCatalogs does not clear it, so it can keep ids from removed catalogs until
				// the next catalog update.
				return _storeProductIds ?? (_storeProductIds = _allProducts.Distinct(Comparator).Select(arg => {
					return arg.StoreProductId;
				}).ToArray());
			}
		}

		/// <summary>
		/// event that is triggered when a catalog is refreshed
		/// </summary>
		public event EventHandler ShopUpdated;
		public string CurrencyCode {
			get {
				return _currencyCode;
			}
			private set {
				// A null value falls back to USD. The event fires only on a real change.
				var newCurrency = value ?? DefaultCurrencyCode;
				if(_currencyCode != newCurrency) {
					_currencyCode = newCurrency;
					CurrencyCodeUpdated?.Invoke(this, EventArgs.Empty);
				}
			}
		}
		public event EventHandler CurrencyCodeUpdated;

		/// <summary>
		/// Update the store with a catalog.
		/// </summary>
		/// <param name="catalogData">The catalog data.</param>
		/// <param name="catalogTypes">List of catalog types to remove before update</param>
		public void UpdateStore(ICatalogData catalogData, IEnumerable<CatalogType> catalogTypes = null) {
			// With only catalogTypes given, the call just removes those catalogs and still raises
			// ShopUpdated.
			if(catalogData == null && catalogTypes == null) {
				Log.Warn(this, "Catalog data and requested catalogTypes were null - aborting store update.");
				return;
			}
			// Removal runs before the add, so a type that is listed in both ends up holding the
			// new products.
			if(catalogTypes != null) {
				RemoveCatalogs(catalogTypes);
			}
			// A single Catalog takes precedence, and Catalogs is ignored when Catalog is set.
			if(catalogData?.Catalog != null) {
				UpdateCatalog(catalogData.Catalog, catalogData.UpsaleCatalog);
			} else if(catalogData?.Catalogs != null) {
				UpdateCatalogs(catalogData.Catalogs);
			}
			ShopUpdated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Update the product string.
		/// </summary>
		/// <param name="productId">The product id.</param>
		/// <param name="priceString">Localized price string.</param>
		/// <param name="currency">ISO-4217 currency code for price.</param>
		/// <param name="price">Localized price.</param>
		public void UpdateLocalizationForProduct(string productId, string priceString, string currency, decimal price) {
			foreach(var product in GetStoreProducts(productId)) {
				product.Update(priceString, currency, price);
			}
			// A product that is not found still updates the currency. An empty currency leaves the
			// code unchanged, but a product's localized price keeps it as given.
			if (!string.IsNullOrEmpty(currency)) {
				CurrencyCode = currency;
			}
		}
		#region private funcs
		/// <summary>
		/// Updates the catalog.
		/// </summary>
		/// <param name="catalog">Catalog.</param>
		/// <param name="upsaleCatalog">UpsaleCatalog Catalog</param>
		private void UpdateCatalog(ICatalog catalog, ICatalog upsaleCatalog) {
			Assert.IsNotNull(catalog);

			var productEnumerator = GetProductEnumerator(catalog);

			var upsaleCatalogEnumerator = GetProductEnumerator(upsaleCatalog);

			// A catalog with null Products leaves any existing entry for its type untouched.
			if(productEnumerator != null) {
				List<IStoreProduct> products = new List<IStoreProduct>();
				while(productEnumerator.MoveNext()) {
					StoreProduct storeProduct = new StoreProduct(catalog.CatalogId, productEnumerator.Current);

					// Upsales pair with products by position. Extra upsales are ignored, and once
					// the upsale list runs out, the remaining products get none. A null upsale
					// entry leaves that product without an upsale but still uses up its slot.
					if(upsaleCatalogEnumerator != null && upsaleCatalogEnumerator.MoveNext() && upsaleCatalogEnumerator.Current != null) {
						StoreProduct storeUpsaleProduct = new StoreProduct(upsaleCatalog.CatalogId, upsaleCatalogEnumerator.Current);
						storeProduct.UpsaleProduct = storeUpsaleProduct;
					} else {
						storeProduct.UpsaleProduct = null;
					}
					products.Add(storeProduct);
				}
				// This replaces, and does not merge, the products for this catalog type.
				this._storeProducts[catalog.Type] = products;
			}

			// Cache the products. This is important since the code can get called a lot.
			_storeProductIds = _allProducts.Distinct(Comparator).Select(arg => {
				return arg.StoreProductId;
			}).ToArray();
		}

		/// <summary>
		/// Updates multiple catalogs.
		/// </summary>
		/// <param name="catalogDataCatalogs">Catalog.</param>
		private void UpdateCatalogs(IEnumerable<ICatalog> catalogDataCatalogs) {
			foreach(var catalog in catalogDataCatalogs) {
				// Each catalog carries its own upsale catalog here, unlike the single-catalog
				// path.
				UpdateCatalog(catalog, catalog.UpsaleCatalog);
			}
		}

		/// <summary>
		/// Removes catalogs.
		/// </summary>
		/// <param name="catalogTypes">Catalog types to remove</param>
		private void RemoveCatalogs(IEnumerable<CatalogType> catalogTypes) {
			foreach(var catalogType in catalogTypes) {
				_storeProducts.Remove(catalogType);
			}
		}

		/// <summary>
		/// Gets the product enumerator from a Catalog.
		/// </summary>
		/// <param name="catalog">The catalog.</param>
		/// <returns>The product enumerator, or null.</returns>
		private static IEnumerator<IProduct> GetProductEnumerator(ICatalog catalog) {
			if(catalog == null) {
				return null;
			}
			var products = catalog.Products;
			return products?.GetEnumerator();
		}
		#endregion
	}
}
