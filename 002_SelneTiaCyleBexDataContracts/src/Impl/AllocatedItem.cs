/*
 * Turns one allocated-item JSON object into an IAllocatedItem. Read walks the known keys in a
 * fixed order, copying strings and numbers straight across and passing the item_type and
 * expiration_type text through the two nested factories, which fall back to Unknown and None. Game
 * ids from the single game_id key and from the game_ids array are merged into one de-duplicated
 * list, and GameId reports the first entry of that list. On a reused instance, properties whose
 * keys are absent keep whatever the previous Read left, except GameIds and ExpirationType, which
 * are rebuilt on every call.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class AllocatedItem : IAllocatedItem, IJSonReadable
    {
        private const string AllocatedItemIdKey = "allocated_item_id";
        private const string ItemTypeKey = "item_type";
        private const string DescriptionKey = "description";
        private const string GameIdKey = "game_id";
        private const string GameIdsKey = "game_ids";
        private const string AssetIdKey = "asset_id";
        private const string ActiveKey = "active";
        private const string SecondsToExpireKey = "seconds_to_expire";
        private const string OriginalExpirationInSecondsKey = "original_expiration_in_seconds";
        private const string ExpirationTypeKey = "expiration_type";
        private const string ValueKey = "value";
        private const string ExpirationTimeKey = "expire_time";
        
        /// <summary>
        /// Matching is exact and case-sensitive; any other text, including null, yields
        /// AllocatedItemType.Unknown.
        /// </summary>
        private static class AllocatedItemTypeFactory
        {
            public static AllocatedItemType Create(String typename)
            {
                switch (typename)
                {
                    case "game_unlock":
                        return AllocatedItemType.GameUnlock;
                    case "xp_multiplier":
                        return AllocatedItemType.XpMultiplier;
                    case "label":
                        return AllocatedItemType.Label;
                    case "lightning_multiplier":
                        return AllocatedItemType.LightningMultiplier;
                    default:
                        return AllocatedItemType.Unknown;
                }
            }
        }
        
        /// <summary>
        /// Only the two listed strings are recognised; anything else maps to ExpirationType.None,
        /// the same value Read uses when the key is missing.
        /// </summary>
        private static class ExpirationTypeFactory
        {
            public static ExpirationType Create(string typename)
            {
                switch (typename)
                {
                    case "within_period":
                        return ExpirationType.WithinPeriod;
                    case "never":
                        return ExpirationType.Never;
                    default:
                        return ExpirationType.None;
                }
            }
        }

        public string Id { get; private set; }
        public AllocatedItemType ItemType { get; private set; }
        public string Description { get; private set; }
        /// <summary>
        /// Returns the first id in GameIds, or -1 when the list is null (before any Read) or empty.
        /// For game_id "7" and game_ids [7, 9], GameIds is [7, 9] and this returns 7.
        /// </summary>
        public int GameId
        {
            get
            {
                if (GameIds == null)
                {
                    return -1;
                }

                using (var enumerator = GameIds.GetEnumerator())
                {
                    if (enumerator.MoveNext())
                    {
                        return enumerator.Current;
                    }
                    return -1;
                }

            }
        }

        public ICollection<int> GameIds { get; private set; }

        public string AssetId { get; private set; }
        public bool? Active { get; private set; }
        public long? SecondsToExpire { get; private set; }
        public long? OriginalExpirationInSeconds { get; private set; }
        public ExpirationType ExpirationType { get; private set; }
        public double? Value { get; private set; }
        public DateTime? ExpirationTime { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(AllocatedItemIdKey))
            {
                Id = input[AllocatedItemIdKey].StringValue;
            }
            if (input.Contains(ItemTypeKey))
            {
                ItemType = AllocatedItemTypeFactory.Create(input[ItemTypeKey].StringValue);
            }
            if (input.Contains(DescriptionKey))
            {
                Description = input[DescriptionKey].StringValue;
            }
            // The single game_id goes in first, so when it parses it always becomes GameId;
            // game_ids entries are appended after it and skipped if already present.
            var gameIds = new List<int>();

            int id;
            if (input.Contains(GameIdKey))
            {
                // Unparseable values are logged and dropped rather than failing the whole item;
                // the warning only fires if a Warn handler is set.
                if (Int32.TryParse(input[GameIdKey].StringValue, out id))
                {
                    gameIds.Add(id);
                }
                else
                {
                    Logger.Warn?.Invoke(this, string.Format("Game Id exists but was not an int {0}", input[GameIdKey]));
                }
            }

            if (input.Contains(GameIdsKey))
            {
                foreach (IJSonObject item in input[GameIdsKey].ArrayItems)
                {
                    if (Int32.TryParse(item.StringValue, out id))
                    {
                        if (!gameIds.Contains(id))
                        {
                            gameIds.Add(id);
                        }
                    }
                    else
                    {
                        Logger.Warn?.Invoke(this,
                            string.Format("Game Id exists but was not an int {0}", item));
                    }
                }
            }
            // GameIds is always a non-null list after Read, possibly empty.
            GameIds = gameIds;

            if (input.Contains(AssetIdKey))
            {
                AssetId = input[AssetIdKey].StringValue;
            }
            if (input.Contains(ActiveKey))
            {
                Active = input[ActiveKey].BooleanValue;
            }
            // Null JSON values are skipped here so the nullable properties stay null instead of
            // being forced to a number.
            if (input.Contains(SecondsToExpireKey) && !input[SecondsToExpireKey].IsNull)
            {
                SecondsToExpire = input[SecondsToExpireKey].Int64Value;
            }
            if (input.Contains(OriginalExpirationInSecondsKey) && !input[OriginalExpirationInSecondsKey].IsNull)
            {
                OriginalExpirationInSeconds = input[OriginalExpirationInSecondsKey].Int64Value;
            }
            // Reset first so an absent key yields None rather than a value from an earlier Read.
            ExpirationType = ExpirationType.None;
            if (input.Contains(ExpirationTypeKey))
            {
                ExpirationType = ExpirationTypeFactory.Create(input[ExpirationTypeKey].StringValue);
            }
            if (input.Contains(ValueKey))
            {
                Value = input[ValueKey].DoubleValue;
            }
            // expire_time holds Unix epoch seconds; it is converted to a UTC DateTime.
            if (input.Contains(ExpirationTimeKey) && !input[ExpirationTimeKey].IsNull)
            {
                ExpirationTime = input[ExpirationTimeKey].ToDateTimeFromEpoch();
            }
        }
    }
}
