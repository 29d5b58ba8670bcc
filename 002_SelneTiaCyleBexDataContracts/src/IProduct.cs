using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Model for a single product.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// The product catalog id (Can be same as product_id, but not always).
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The product id (in Apple and Google store).
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Decides which of the fields below apply.
        /// </summary>
        ProductType Type { get; }

        string Name { get; }

        string Description { get; }

        string MetaUrl { get; }

        long GameAmount { get; }

        /// <summary>
        /// Earlier amount, kept for strike-through display next to GameAmount.
        /// </summary>
        long OldGameAmount { get; }

        long CoinBonusAmountPercent { get; }

        string GameCurrency { get; }

        long LoyaltyPoints { get; }

        bool IsBestValue { get; }

        bool IsMostPopular { get; }

        IPrice Price { get; }

        /// <summary>
        /// Prices in other currencies alongside Price.
        /// </summary>
        IEnumerable<IPrice> AdditionalPrices { get; }

        bool IsFirstTimeDeposit { get; }

        bool IsFreeTrial { get; }

        /// <summary>
        /// Only meaningful when IsFreeTrial is true.
        /// </summary>
        TimeSpan FreeTrialLength { get; }

        float BonusPercent { get; }

        /// <summary>
        /// Store-facing id, separate from Id and ProductId.
        /// </summary>
        string StoreProductId { get; }

        IEnumerable<IAward> Awards { get; }
    }
}
