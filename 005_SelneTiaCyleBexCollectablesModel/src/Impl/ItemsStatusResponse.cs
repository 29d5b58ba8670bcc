/*
 * Reports per-item state changes for one album plus an optional list of rewards. Item states
 * travel as strings and pass through ItemStateConverter in both directions, so only the three
 * names that converter knows can be read. Both "item_updates" and "rewards" may be absent or null,
 * leaving the matching property as it was. Write emits the album id and, when present, the item
 * updates.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class ItemsStatusResponse : IItemsStatusResponse, IJSonSerializable
    {
        private const string AlbumIdKey = "album_id";

        private const string ItemUpdatesKey = "item_updates";

        private const string RewardsKey = "rewards";
        public int AlbumId { get; set; }

        /// <summary>
        /// Keys are item ids parsed from JSON member names; values are the decoded states.
        /// </summary>
        public IDictionary<int, ItemState> ItemUpdates { get; set; }

        public IEnumerable<IUncollectedReward> Rewards { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item = input[AlbumIdKey];
            AlbumId = item.Int32Value;
            if (input.Contains(ItemUpdatesKey) && !input[ItemUpdatesKey].IsNull)
            {
                Dictionary<int, ItemState> itemUpdates = new Dictionary<int, ItemState>();
                foreach (KeyValuePair<string, IJSonObject> pair in input[ItemUpdatesKey].ObjectItems)
                {
                    // A member name such as "12" becomes key 12; a non-numeric name makes
                    // int.Parse throw, which ends Read with AlbumId already set.
                    int key = int.Parse(pair.Key);
                    item = pair.Value;
                    // An unknown state string such as "Lost" makes FromString throw, so one bad
                    // value fails the whole Read.
                    itemUpdates[key] = ItemStateConverter.FromString(item.StringValue);
                }
                ItemUpdates = itemUpdates;
            }
            if (input.Contains(RewardsKey) && !input[RewardsKey].IsNull)
            {
                List<IUncollectedReward> rewards = new List<IUncollectedReward>();
                foreach (IJSonObject value in input[RewardsKey].ArrayItems)
                {
                    item = value;
                    // Each element goes to Manufactory.CreateFrom, so this class depends only on
                    // the IUncollectedReward interface, not on a concrete reward class.
                    rewards.Add(Manufactory.CreateFrom<IUncollectedReward>(item));
                }
                Rewards = rewards;
            }
        }
        
        public virtual void Write(IJSonWriter output)
        {
            output.WriteMember(AlbumIdKey, AlbumId);
            // A null ItemUpdates, as Read leaves it when the key was missing, omits the member
            // entirely.
            if (ItemUpdates != null)
            {
                using (IJSonWriterObjectItem objectWriter = output.WriteObject(ItemUpdatesKey))
                {
                    foreach (var item in ItemUpdates)
                    {
                        ItemState obj = item.Value;
                        // Each state is written as the string that Read passes to ItemStateConverter.
                        objectWriter.WriteMember(item.Key.ToString(), ItemStateConverter.ToString(obj));
                    }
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
