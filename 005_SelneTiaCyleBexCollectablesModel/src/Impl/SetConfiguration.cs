/*
 * Describes a set of collectable items with ids, name, the item list, tooltip and completion
 * texts, and optional rewards. Items are read into ItemConfiguration objects and cast back to that
 * class on write, so Items may hold only that implementation when Write runs. Rewards may be
 * absent or null, in which case the property stays as before; every other key is read
 * unconditionally. Write emits the scalar members and the items array, each item as a nested
 * object.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class SetConfiguration : ISetConfiguration, IJSonSerializable
    {
        private const string IdKey = "id";

        private const string AssetIdKey = "asset_id";

        private const string NameKey = "name";

        private const string ItemsKey = "items";

        private const string TooltipDescriptionKey = "tooltip_description";

        private const string CompletionMessageKey = "completion_message";

        private const string RewardsKey = "rewards";
        public int Id { get; set; }

        public int AssetId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Filled from the "items" array; an empty array gives an empty list, never null after
        /// Read.
        /// </summary>
        public IEnumerable<IItemConfiguration> Items { get; set; }

        public string TooltipDescription { get; set; }

        public string CompletionMessage { get; set; }

        public IEnumerable<IReward> Rewards { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item = input[IdKey];
            Id = item.Int32Value;
            item = input[AssetIdKey];
            AssetId = item.Int32Value;
            item = input[NameKey];
            Name = item.StringValue;
            // Built as a local list and assigned after the loop, so if an element fails to parse,
            // Items keeps its prior value while Id, AssetId and Name are already updated.
            List<IItemConfiguration> items = new List<IItemConfiguration>();
            foreach (IJSonObject value in input[ItemsKey].ArrayItems)
            {
                item = value;
                items.Add(JSon.ToObject<ItemConfiguration>(item));
            }
            Items = items;
            item = input[TooltipDescriptionKey];
            TooltipDescription = item.StringValue;
            item = input[CompletionMessageKey];
            CompletionMessage = item.StringValue;
            // Rewards is optional here, unlike in SeasonConfiguration, so a set sent without
            // rewards reads without error and leaves Rewards null on a new instance.
            if (input.Contains(RewardsKey) && !input[RewardsKey].IsNull)
            {
                List<IReward> rewards = new List<IReward>();
                foreach (IJSonObject value in input[RewardsKey].ArrayItems)
                {
                    item = value;
                    rewards.Add(Manufactory.CreateFrom<IReward>(item));
                }
                Rewards = rewards;
            }
        }
        
        public virtual void Write(IJSonWriter output)
        {
            output.WriteMember(IdKey, Id);
            output.WriteMember(AssetIdKey, AssetId);
            output.WriteMember(NameKey, Name);
            using (IJSonWriterArrayItem arrayWriter = output.WriteArray(ItemsKey))
            {
                foreach (var item in Items)
                {
                    // Each item is cast to ItemConfiguration and written as its own object within
                    // the array; another IItemConfiguration implementation throws
                    // InvalidCastException here.
                    var obj = (ItemConfiguration)item;
                    using (IJSonWriterObjectItem objectWriter = arrayWriter.WriteObject())
                    {
                        objectWriter.Write(obj);
                    }
                }
            }
            output.WriteMember(TooltipDescriptionKey, TooltipDescription);
            output.WriteMember(CompletionMessageKey, CompletionMessage);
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
