/*
 * Describes the result of opening a box: album id, tier id, a 64-bit duplicate balance and
 * per-item state changes. Unlike ItemsStatusResponse, "item_updates" is read without the Contains
 * and IsNull guards, so Read relies on it being present. Write emits all four members in the order
 * Read takes them, turning each state back into its string through ItemStateConverter.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class OpenedBoxResponse : IOpenedBoxResponse, IJSonSerializable
    {
        private const string AlbumIdKey = "album_id";

        private const string TierIdKey = "tier_id";

        private const string DuplicateBalanceKey = "duplicate_balance";

        private const string ItemUpdatesKey = "item_updates";
        public int AlbumId { get; set; }

        public int TierId { get; set; }

        /// <summary>
        /// Read as Int64 rather than Int32, so balances above 2147483647 survive the round trip.
        /// </summary>
        public long DuplicateBalance { get; set; }

        public IDictionary<int, ItemState> ItemUpdates { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item = input[AlbumIdKey];
            AlbumId = item.Int32Value;
            item = input[TierIdKey];
            TierId = item.Int32Value;
            item = input[DuplicateBalanceKey];
            DuplicateBalance = item.Int64Value;
            // The dictionary is filled before it is assigned, so a parse error partway leaves
            // ItemUpdates as it was, though the three scalar properties are already updated.
            Dictionary<int, ItemState> itemUpdates = new Dictionary<int, ItemState>();
            foreach (KeyValuePair<string, IJSonObject> pair in input[ItemUpdatesKey].ObjectItems)
            {
                // Member name "7" gives item id 7; int.Parse throws on a name that is not an
                // integer.
                int key = int.Parse(pair.Key);
                item = pair.Value;
                itemUpdates[key] = ItemStateConverter.FromString(item.StringValue);
            }
            ItemUpdates = itemUpdates;
        }

        public virtual void Write(IJSonWriter output)
        {
            output.WriteMember(AlbumIdKey, AlbumId);
            output.WriteMember(TierIdKey, TierId);
            output.WriteMember(DuplicateBalanceKey, DuplicateBalance);
            using (IJSonWriterObjectItem objectWriter = output.WriteObject(ItemUpdatesKey))
            {
                // Write expects ItemUpdates to be set, as Read always sets it; a null dictionary
                // throws at this loop.
                foreach (var item in ItemUpdates)
                {
                    ItemState obj = item.Value;
                    // Each state is written as the string that Read passes to ItemStateConverter.
                    objectWriter.WriteMember(item.Key.ToString(), ItemStateConverter.ToString(obj));
                }
            }
        }

        public override string ToString()
        {
            return ToJson();
        }

        public string ToJson()
        {
            var ss = new JSonWriter();
            using (var s = ss.WriteObject())
                s.Write(this);
            return ss.ToString();
        }
    }
}
