/*
 * Reads a store product into read-only properties. Scalars are copied only when their key exists,
 * and some also skip JSON null. The product type string is mapped to a ProductType enum, and the
 * free-trial length is read as whole days. The main price, any additional prices and the awards
 * are parsed into nested objects. Each price entry is read by Price.Read on a fresh instance, and
 * awards go through Award.Create.
 */
using System;
using CodeTitans.JSon;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Impl {
    /// <remarks>Note that this is internal right now; we probably don't want to expose this to client code for payment purposes for a while.</remarks>
    internal class Product : IProduct, IJSonReadable {
        private const string IdKey = "id";
        private const string ProductIdKey = "product_id";
        private const string ProductTypeKey = "product_type";
        private const string FreeTrialKey = "free_trial";
        private const string FreeTrialLengthKey = "free_trial_length";
        private const string NameKey = "name";
        private const string DescriptionKey = "description";
        private const string MetaUrlKey = "facebook_meta_url";
        private const string GameAmountKey = "game_amount";
        private const string OldGameAmountKey = "old_game_amount";
        private const string CoinBonusAmountPercentKey = "coin_bonus_amount_percent";
        private const string GameCurrencyKey = "game_currency";
        private const string LoyaltyPointsKey = "loyalty_points";
        private const string PriceKey = "price";
        private const string AdditionalPricesKey = "additional_prices";
        private const string IsBestValueKey = "best_value";
        private const string IsMostPopularKey = "most_popular";
        private const string IsFTDKey = "ftd";
        private const string BonusPercentKey = "bonus_percent";
        private const string StoreProductIdKey = "store_product_id";
        private const string AwardsKey = "awards";

        public string Id { get; private set; }
        public string ProductId { get; private set; }
        /// <summary>
        /// Type stays at the enum's default value when product_type is absent. Unknown is returned
        /// only for an unrecognised string.
        /// </summary>
        public ProductType Type { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string MetaUrl { get; private set; }
        public long GameAmount { get; private set; }
        public long OldGameAmount { get; private set; }
        public long CoinBonusAmountPercent { get; private set; }
        public string GameCurrency { get; private set; }
        public long LoyaltyPoints { get; private set; }
        public IPrice Price { get; private set; }
        public IEnumerable<IPrice> AdditionalPrices { get; private set; }
        public bool IsBestValue { get; private set; }
        public bool IsMostPopular { get; private set; }
        public bool IsFirstTimeDeposit { get; private set; }
        public bool IsFreeTrial { get; private set; }
        public TimeSpan FreeTrialLength { get; private set; }

        public float BonusPercent { get; private set; }

        public string StoreProductId { get; private set; }
        public IEnumerable<IAward> Awards { get; private set; }

        public void Read(IJSonObject input) {
            if (input.Contains(IdKey))
                Id = input[IdKey].StringValue;
            if (input.Contains(ProductTypeKey))
                Type = ToProductType(input[ProductTypeKey].StringValue);
            if (input.Contains(ProductIdKey))
                ProductId = input[ProductIdKey].StringValue;

            // IsFreeTrial is false unless free_trial is present and true. It is assigned even when
            // the key is absent, so a repeated Read resets it.
            IsFreeTrial = input.Contains(FreeTrialKey) && input[FreeTrialKey].BooleanValue;
            
            if (input.Contains(FreeTrialLengthKey)) {
                // The value is whole days: 7 becomes TimeSpan.FromDays(7), a seven-day span.
                // FreeTrialLength does not depend on IsFreeTrial and stays TimeSpan.Zero when
                // absent.
                FreeTrialLength = TimeSpan.FromDays(input[FreeTrialLengthKey].Int32Value);
            }

            if (input.Contains(NameKey))
                Name = input[NameKey].StringValue;
            if (input.Contains(DescriptionKey))
                Description = input[DescriptionKey].StringValue;
            if (input.Contains(MetaUrlKey))
                MetaUrl = input[MetaUrlKey].StringValue;
            if (input.Contains(GameAmountKey))
                GameAmount = input[GameAmountKey].Int64Value;
            // old_game_amount and coin_bonus_amount_percent may be JSON null. A null is skipped,
            // so the property keeps zero instead of reading a null value.
            if (input.Contains(OldGameAmountKey) && !input[OldGameAmountKey].IsNull)
                OldGameAmount = input[OldGameAmountKey].Int64Value;
            if (input.Contains(CoinBonusAmountPercentKey) && !input[CoinBonusAmountPercentKey].IsNull)
                CoinBonusAmountPercent = input[CoinBonusAmountPercentKey].Int64Value;
            if (input.Contains(GameCurrencyKey))
                GameCurrency = input[GameCurrencyKey].StringValue;
            if (input.Contains(LoyaltyPointsKey))
                LoyaltyPoints = input[LoyaltyPointsKey].Int64Value;
            // A fresh Price reads the nested object. Without the key, Price stays null.
            if (input.Contains(PriceKey)) {
                var price = new Price();
                price.Read(input[PriceKey]);
                Price = price;
            }
            if (input.Contains(AdditionalPricesKey)) {
                var additionalPrices = new List<IPrice>();
                // Each array item becomes its own Price instance, kept in array order.
                foreach (IJSonObject jsonPrice in input[AdditionalPricesKey].ArrayItems) {
                    var newPrice = new Price();
                    newPrice.Read(jsonPrice);
                    additionalPrices.Add(newPrice);
                }
                AdditionalPrices = additionalPrices;
            }
            if (input.Contains(IsBestValueKey))
                IsBestValue = input[IsBestValueKey].BooleanValue;
            if (input.Contains(IsMostPopularKey))
                IsMostPopular = input[IsMostPopularKey].BooleanValue;
            // The ftd flag needs three conditions: present, not JSON null, and true. Failing any
            // of them gives false, and like IsFreeTrial the property is always assigned.
            IsFirstTimeDeposit = input.Contains(IsFTDKey) && !input[IsFTDKey].IsNull && input[IsFTDKey].BooleanValue;
            if (input.Contains(BonusPercentKey))
                BonusPercent = input[BonusPercentKey].SingleValue;
            // A null store_product_id leaves StoreProductId null instead of reading a null value
            // as a string.
            if (input.Contains(StoreProductIdKey) && !input[StoreProductIdKey].IsNull)
                StoreProductId = input[StoreProductIdKey].StringValue;

            // Awards stays null when the key is absent or is not an array. Each array item becomes
            // an award through Award.Create, in order.
            if (input.Contains(AwardsKey) && input[AwardsKey].IsArray) {
                var award = new List<IAward>();
                foreach (IJSonObject awardJson in input[AwardsKey].ArrayItems) {
                    award.Add(Award.Create(awardJson));
                }
                Awards = award;
            }
        }

        /// <summary>
        /// Maps wire product type strings to ProductType. Matching is exact and case-sensitive. Any
        /// other string, including null, logs a warning when a Warn handler is set and returns
        /// ProductType.Unknown, so an unfamiliar type does not stop parsing.
        /// </summary>
        private static ProductType ToProductType(string type) {
            switch (type) {
                case "allocated_item": return ProductType.AllocatedItem;
                case "bundle": return ProductType.Bundle;
                case "coins": return ProductType.Coins;
                case "token": return ProductType.Token;
                case "upsale_wheel": return ProductType.UpsaleWheel;
                case "drip_package": return ProductType.DripPackage;
                case "subscription": return ProductType.Subscription;
                case "piggy_bank": return ProductType.PiggyBank;
                case "displayad": return ProductType.DisplayAd;
                default:
                    Logger.Warn?.Invoke("ProductType", $"Unsupported product type {type}");
                    return ProductType.Unknown;
            }
        }
    }
}
