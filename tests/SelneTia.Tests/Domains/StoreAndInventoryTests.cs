/*
 * Checks how the store handles catalogue replies and how the inventory manager handles drip
 * packages and subscriptions. The test class is its own deferred call factory, so each delay the
 * inventory schedules is stored with its duration and runs only when the test calls it. Product()
 * writes one catalogue product whose store id is optional, and Catalog() parses a full catalogue
 * reply. The store tests look products up by catalogue type, product id and store id. The
 * inventory test follows packages from being added, through their timers, to removal by later
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Inventory;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.CyleBex.Domains.Purchasables.Impl;
using Xunit;

namespace SelneTia.Tests.Domains
{
    /// <summary>
    /// The store as PaymentsFactory makes it, fed the server's catalogues, and the inventory manager
    /// fed its drip packages and subscriptions.
    /// </summary>
    public class StoreAndInventoryTests : IDeferredCallFactory
    {
        private readonly List<string> _events = new List<string>();
        private readonly List<KeyValuePair<TimeSpan, Action>> _timers = new List<KeyValuePair<TimeSpan, Action>>();

        /// <summary>
        /// The deferred calls handed to the inventory: held until the test lets them run.
        /// </summary>
        public IDeferredCall Execute(TimeSpan time, Action action, bool useIngameTimer = false, bool executeOnMainThread = true)
        {
            // The timer and thread flags are ignored and null is returned. The key records the
            // delay the inventory asked for.
            _timers.Add(new KeyValuePair<TimeSpan, Action>(time, action));
            return null;
        }

        private static string Product(string id, string storeId = null)
        {
            // The product's id, product id and name are all id. Without storeId, the
            // store_product_id field is left out entirely.
            return "{'id': '" + id + "', 'product_id': '" + id + "', 'product_type': 'coins', 'name': '" + id + "', 'game_amount': 100" +
                (storeId == null ? "" : ", 'store_product_id': '" + storeId + "'") + "}";
        }

        private static ICatalogData Catalog(string catalog)
        {
            return ServerData.Read<ICatalogData>(catalog);
        }

        [Fact]
        public void TheStoreHoldsEachCatalogueTypesProductsWithTheirUpsalesAndLocalPrices()
        {
            var store = new Store();
            var updates = 0;
            store.ShopUpdated += (sender, args) => updates++;

            store.UpdateStore(Catalog("{'catalog': {'catalog_id': 'shop', 'type': 'cashman', 'products': [" +
                Product("small", "coins_small") + "," + Product("large", "coins_large") + "]}, " +
                "'upsale_catalog': {'catalog_id': 'up', 'type': 'upsale', 'products': [" + Product("bigger", "coins_bigger") + "]}}"));
            // Only coins_small receives a localized price. The checks below find small available
            // and large not.
            store.UpdateLocalizationForProduct("coins_small", "0,99 €", "EUR", 0.99m);

            var products = store.GetProductsFromCatalog(CatalogType.Cashman);
            Assert.Equal(new[] { "small", "large" }, products.Select(p => p.ProductId));
            // Upsales pair with products by position.
            Assert.Equal("bigger", products.First().UpsaleProduct.ProductId);
            Assert.Null(products.Last().UpsaleProduct);
            Assert.Equal("up", store.GetProduct("bigger").CatalogId);
            // Store ids list each product followed by its upsale, so coins_bigger sits between
            // small and large.
            Assert.Equal(new[] { "coins_small", "coins_bigger", "coins_large" }, store.StoreProductsIds);
            Assert.True(store.GetProduct("small").IsProductAvailable);
            Assert.False(store.GetProduct("large").IsProductAvailable);
            Assert.Equal("0,99 €", store.GetProduct("small").LocalizedPriceString);
            Assert.Equal("EUR", store.CurrencyCode);
            // One catalogue reply with its upsale raises a single ShopUpdated; setting a local
            // price raises none.
            Assert.Equal(1, updates);
        }

        [Fact]
        public void CataloguesReplaceTheirOwnTypeUnknownTypesAreKeptApartAndTypesCanBeDropped()
        {
            var store = new Store();
            store.UpdateStore(Catalog("{'catalogs': [{'catalog_id': 'g', 'type': 'general', 'products': [" + Product("a") + "]}, " +
                "{'catalog_id': 'v', 'type': 'vip', 'products': [" + Product("b") + "]}]}"));
            // A second general catalogue replaces the first, so a is gone and c belongs to g2; the
            // vip catalogue is untouched.
            store.UpdateStore(Catalog("{'catalog': {'catalog_id': 'g2', 'type': 'general', 'products': [" + Product("c") + "]}}"));
            // bundle is not a known type, so its catalogue is held under CatalogType.Unknown.
            store.UpdateStore(Catalog("{'catalog': {'catalog_id': 'x', 'type': 'bundle', 'products': [" + Product("d") + "]}}"));

            Assert.Equal(new[] { "c" }, store.GetProductsFromCatalog(CatalogType.General).Select(p => p.ProductId));
            Assert.Equal(new[] { "b" }, store.GetProductsFromCatalog(CatalogType.Vip).Select(p => p.ProductId));
            Assert.Equal(new[] { "d" }, store.GetProductsFromCatalog(CatalogType.Unknown).Select(p => p.ProductId));
            // No catalogue of the default type was sent: an empty list.
            Assert.Empty(((IStoreReader)store).GetProductsFromCatalog());
            // Without a store id a product is known by its product id, in the catalogue now held.
            Assert.NotNull(store.GetProductWithStoreAndCatalogId("c", "g2"));
            Assert.Null(store.GetProductWithStoreAndCatalogId("c", "g"));

            // A null reply with a list of types drops those types' catalogues and their products.
            store.UpdateStore(null, new[] { CatalogType.Vip, CatalogType.Unknown });
            Assert.Null(store.GetProduct("b"));
            Assert.Empty(store.GetProductsFromCatalog(CatalogType.Vip));
        }

        [Fact]
        public void InventoryKeepsWhatTheServerListsAndTellsWhenAPackageExpiresOrARewardIsDue()
        {
            // A real Time is used, so dates from ServerData.Epoch are measured against the clock.
            // That is why the next-reward time is checked as a range from 599 to 600.
            var manager = new InventoryManager(new Time(), this);
            var due = new List<int>();
            manager.DripPackagesAdded += packages =>
            {
                // Expiry is logged as the negative id and a due reward as the positive id, so one
                // list holds both.
                _events.Add("added " + string.Join(",", packages.Select(p => p.UserRecurringRewardId)));
                foreach (var package in packages)
                {
                    var id = package.UserRecurringRewardId;
                    package.Expired += () => due.Add(-id);
                    package.NextRewardReached += () => due.Add(id);
                }
            };
            manager.DripPackagesRemoved += packages => _events.Add("removed " + string.Join(",", packages.Select(p => p.UserRecurringRewardId)));
            manager.SubscriptionsRemoved += subscriptions => _events.Add("subscription removed");

            // Package 1 expires in three days and its reward comes in ten minutes. Package 2
            // expires now and its reward is due now. Subscription 5 has status 1 and bills in a
            // day.
            var data = ServerData.Read<IRecurringRewardsUpdatesData>("{'drip_packages': [" +
                "{'user_recurring_reward_id': 1, 'recurring_reward_id': 9, 'expiry_date': " + ServerData.Epoch(3 * 86400) + ", 'seconds_to_next_reward': 600}," +
                "{'user_recurring_reward_id': 2, 'recurring_reward_id': 9, 'expiry_date': " + ServerData.Epoch(0) + ", 'seconds_to_next_reward': 0}], " +
                "'subscriptions': [{'user_subscription_id': 5, 'status': 1, 'next_billing_date': " + ServerData.Epoch(86400) + "}]}");
            manager.Update(data.DripPackages);
            manager.Update(data.Subscriptions);

            Assert.Equal(SubscriptionStatus.ACTIVE, manager.Subscriptions.Single().Status);
            Assert.InRange(manager.DripPackages.First().TimeToNextReward.Value.TotalSeconds, 599, 600);
            // Package 2 expired today and its reward was due at once; package 1 waits whole days
            // to expire and ten minutes for its reward, the subscription a day for its billing.
            Assert.Equal(new[] { 3 * 86400.0, 600, 86400 }, _timers.Select(t => t.Key.TotalSeconds));
            // Only three timers exist, two for package 1 and one for the subscription. Running
            // them leaves package 1's expiry and then its reward in due.
            _timers.ForEach(t => t.Value());
            Assert.Equal(new[] { -1, 1 }, due);

            // A list without an entry removes it, an empty list removes all, none changes nothing.
            manager.Update(data.DripPackages.Take(1));
            manager.Update(new CyleBex.DataContracts.ISubscription[0]);
            manager.Update((IEnumerable<CyleBex.DataContracts.IDripPackage>)null);
            Assert.Equal(new[] { "added 1,2", "removed 2", "subscription removed" }, _events);
            Assert.Equal(new[] { 1 }, manager.DripPackages.Select(p => p.UserRecurringRewardId));
        }
    }
}
