/*
 * Holds one album's configuration and converts it to and from JSON through the CodeTitans.JSon
 * library. Read pulls each member out of a parsed JSON object, turning tick counts into UTC
 * DateTime values and building the nested set, box tier and reward lists. Write emits the members
 * back in the same key order, with dates as raw ticks. ToJson wraps Write in a fresh JSON object,
 * and ToString returns that text, so logging an instance serializes it in full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Rest;
using SelneTia.CyleBex.DataContracts;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.Collectables.Model.Impl {
    public class AlbumConfiguration : IAlbumConfiguration, IJSonSerializable {
        /// <summary>
        /// These JSON member names are shared by Read and Write, so renaming one changes both the
        /// input that is accepted and the output that is produced.
        /// </summary>
        private const string IdKey = "id";
        private const string AssetIdKey = "asset_id";
        private const string NameKey = "name";
        private const string StartTsKey = "start_ts";
        private const string CollectionEndTsKey = "collection_end_ts";
        private const string TradeEndTsKey = "trade_end_ts";
        private const string EndTsKey = "end_ts";
        private const string SetsKey = "sets";
        private const string BoxTiersKey = "box_tiers";
        private const string CompletionMessageKey = "completion_message";
        private const string RewardsKey = "rewards";
        
        public int Id { get; set; }
        public int AssetId { get; set; }
        public string Name { get; set; }
        public DateTime StartTs { get; set; }
        public DateTime CollectionEndTs { get; set; }
        /// <summary>
        /// This is the only optional date: null means the input had no trade_end_ts or held JSON
        /// null there, and in that case Write omits the member.
        /// </summary>
        public DateTime? TradeEndTs { get; set; }
        public DateTime EndTs { get; set; }
        public IEnumerable<ISetConfiguration> Sets { get; set; }
        public IEnumerable<IBoxTierConfiguration> BoxTiers { get; set; }
        public string CompletionMessage { get; set; }
        public IEnumerable<IReward> Rewards { get; set; }

        /// <summary>
        /// Reads the object's data from <see cref="CodeTitans.JSon.IJSonObject"/> representation.
        /// </summary>
        /// <param name="input"><see cref="CodeTitans.JSon.IJSonObject"/> instance that will be used to read the object's data.</param>
        public virtual void Read(IJSonObject input) {
            // A single cursor variable is reused for every member and array element; each value is
            // copied into its property right after the cursor is assigned.
            IJSonObject item;
            
            item = input[IdKey];
            Id =
                item.Int32Value;
            
            item = input[AssetIdKey];
            AssetId =
                item.Int32Value;
            
            item = input[NameKey];
            Name =
                item.StringValue;
            
            item = input[StartTsKey];
            // Values are read as tick counts and converted with ToUniversalTime, so these
            // properties hold UTC times; Write emits .Ticks of the stored value with no further
            // conversion.
            StartTs =
                item.ToDateTimeValue(JSonDateTimeKind.Ticks).ToUniversalTime();
            
            item = input[CollectionEndTsKey];
            CollectionEndTs =
                item.ToDateTimeValue(JSonDateTimeKind.Ticks).ToUniversalTime();
            
            // The guard skips both a missing key and an explicit null. In either case TradeEndTs
            // is left untouched, which is null on a new instance but keeps an older value if Read
            // runs twice on the same object.
            if(input.Contains(TradeEndTsKey) && !input[TradeEndTsKey].IsNull)
            {
                item = input[TradeEndTsKey];
                TradeEndTs =
                    item.ToDateTimeValue(JSonDateTimeKind.Ticks).ToUniversalTime();
            }

            item = input[EndTsKey];
            EndTs =
                item.ToDateTimeValue(JSonDateTimeKind.Ticks).ToUniversalTime();
            
            {
                var list = new List<ISetConfiguration>();
                
                // sets, box_tiers and rewards are read as required arrays. Each element becomes
                // its own object, and the new list replaces the previous one rather than appending
                // to it.
                foreach (IJSonObject arrayItem in input[SetsKey].ArrayItems)
                {
                    item = arrayItem;
                    list.Add(JSon.ToObject<SetConfiguration>(item));
                }
                
                Sets =
                    list;
            }
            {
                var list = new List<IBoxTierConfiguration>();
                
                foreach (IJSonObject arrayItem in input[BoxTiersKey].ArrayItems)
                {
                    item = arrayItem;
                    list.Add(JSon.ToObject<BoxTierConfiguration>(item));
                }
                
                BoxTiers =
                    list;
            }
            
            item = input[CompletionMessageKey];
            CompletionMessage =
                item.StringValue;
            {
                var list = new List<IReward>();
                
                foreach (IJSonObject arrayItem in input[RewardsKey].ArrayItems)
                {
                    item = arrayItem;
                    // Unlike sets and tiers, rewards are built through Manufactory.CreateFrom with
                    // the IReward interface instead of a named concrete type.
                    list.Add(Manufactory.CreateFrom<IReward>(item));
                }
                
                Rewards =
                    list;
            }
        }

        /// <summary>
        /// Writes the object's data to <see cref="CodeTitans.JSon.IJSonWriter"/> representation.
        /// </summary>
        /// <param name="output"><see cref="CodeTitans.JSon.IJSonWriter"/> instance that will be used to write the object's data.</param>
        public virtual void Write(IJSonWriter output) {
            output.WriteMember(IdKey, Id);
            output.WriteMember(AssetIdKey, AssetId);
            output.WriteMember(NameKey, Name);
            // Example: a StartTs one day after DateTime.MinValue is written as 864000000000.
            output.WriteMember(StartTsKey, StartTs.Ticks);
            output.WriteMember(CollectionEndTsKey, CollectionEndTs.Ticks);
            if(TradeEndTs.HasValue)
            {
                output.WriteMember(TradeEndTsKey, TradeEndTs.Value.Ticks);
            }
            output.WriteMember(EndTsKey, EndTs.Ticks);
            // The foreach casts each element to SetConfiguration, so Sets must be non-null and
            // hold that concrete type or Write throws; the same applies to BoxTiers and
            // BoxTierConfiguration below.
            using (var arrayItem = output.WriteArray(SetsKey))
            {
                foreach (SetConfiguration item in Sets)
                {
                    using(var objectItem = arrayItem.WriteObject())
                    {
                        objectItem.Write(item);
                    }
                }
            }
            using (var arrayItem = output.WriteArray(BoxTiersKey))
            {
                foreach (BoxTierConfiguration item in BoxTiers)
                {
                    using(var objectItem = arrayItem.WriteObject())
                    {
                        objectItem.Write(item);
                    }
                }
            }
            output.WriteMember(CompletionMessageKey, CompletionMessage);
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString() {
            return ToJson();
        }
        
        /// <summary>
        /// Converts to JSON.
        /// </summary>
        /// <returns>Converted <see langword="this"/></returns>
        /// <remarks>Uses <see cref="T:CodeTitans.JSon.JSonWriter"/> to perform the conversion.</remarks>
        public string ToJson() {
            // Each call creates a new writer, so calls share no state. The outer WriteObject
            // supplies the enclosing object, because Write itself only adds members.
            var writer = new JSonWriter();
            using(var objectItem = writer.WriteObject())
            {
                objectItem.Write(this);
            }
            return writer.ToString();
        }
    }
}
