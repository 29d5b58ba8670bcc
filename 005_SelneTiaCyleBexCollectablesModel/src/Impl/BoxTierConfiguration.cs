/*
 * Holds one box tier's configuration and maps it to and from JSON. Read requires id, asset_id,
 * public_name, is_live_ops and trade_description, and treats trade_price, qualifying_bet,
 * multiplier and asset_bundle_url as optional. Write mirrors this: it always emits the required
 * members and emits each optional one only when it has a value. A missing key and an explicit JSON
 * null both read as null, so after a round trip either form comes back as an absent member.
 */
using System;
using SelneTia.CyleBex.Infrastructure.Rest;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.Collectables.Model.Impl {
    public class BoxTierConfiguration : IBoxTierConfiguration, IJSonSerializable {
        private const string IdKey = "id";
        private const string AssetIdKey = "asset_id";
        private const string PublicNameKey = "public_name";
        private const string IsLiveOpsKey = "is_live_ops";
        private const string TradePriceKey = "trade_price";
        private const string QualifyingBetKey = "qualifying_bet";
        private const string MultiplierKey = "multiplier";
        private const string TradeDescriptionKey = "trade_description";
        private const string AssetBundleUrlKey = "asset_bundle_url";
        
        public int Id { get; set; }
        public int AssetId { get; set; }
        public string PublicName { get; set; }
        public bool IsLiveOps { get; set; }
        /// <summary>
        /// The three nullable longs use null for no value; zero is a real value and is written out.
        /// </summary>
        public long? TradePrice { get; set; }
        public long? QualifyingBet { get; set; }
        public long? Multiplier { get; set; }
        public string TradeDescription { get; set; }
        /// <summary>
        /// This optional string uses null for absent; an empty string counts as a value and is
        /// written.
        /// </summary>
        public string AssetBundleUrl { get; set; }

        /// <summary>
        /// Reads the object's data from <see cref="CodeTitans.JSon.IJSonObject"/> representation.
        /// </summary>
        /// <param name="input"><see cref="CodeTitans.JSon.IJSonObject"/> instance that will be used to read the object's data.</param>
        public virtual void Read(IJSonObject input) {
            IJSonObject item;
            
            item = input[IdKey];
            Id =
                item.Int32Value;
            
            item = input[AssetIdKey];
            AssetId =
                item.Int32Value;
            
            item = input[PublicNameKey];
            PublicName =
                item.StringValue;
            
            item = input[IsLiveOpsKey];
            // is_live_ops is required: unlike the optional members below, it is read with no
            // presence check.
            IsLiveOps =
                item.BooleanValue;
            
            // Each optional member checks both Contains and IsNull before reading, so a property
            // is assigned only from a present, non-null value and otherwise keeps its current
            // value. Example: trade_price set to JSON null leaves TradePrice null, and Write then
            // skips trade_price.
            if(input.Contains(TradePriceKey) && !input[TradePriceKey].IsNull)
            {
                item = input[TradePriceKey];
                TradePrice =
                    item.Int64Value;
            }

            if(input.Contains(QualifyingBetKey) && !input[QualifyingBetKey].IsNull)
            {
                item = input[QualifyingBetKey];
                QualifyingBet =
                    item.Int64Value;
            }

            if(input.Contains(MultiplierKey) && !input[MultiplierKey].IsNull)
            {
                item = input[MultiplierKey];
                Multiplier =
                    item.Int64Value;
            }

            // trade_description has no presence guard, unlike the optional members around it, and
            // Write emits it even when it is null.
            item = input[TradeDescriptionKey];
            TradeDescription =
                item.StringValue;
            
            if(input.Contains(AssetBundleUrlKey) && !input[AssetBundleUrlKey].IsNull)
            {
                item = input[AssetBundleUrlKey];
                AssetBundleUrl =
                    item.StringValue;
            }
        }

        /// <summary>
        /// Writes the object's data to <see cref="CodeTitans.JSon.IJSonWriter"/> representation.
        /// </summary>
        /// <param name="output"><see cref="CodeTitans.JSon.IJSonWriter"/> instance that will be used to write the object's data.</param>
        public virtual void Write(IJSonWriter output) {
            output.WriteMember(IdKey, Id);
            output.WriteMember(AssetIdKey, AssetId);
            output.WriteMember(PublicNameKey, PublicName);
            output.WriteMember(IsLiveOpsKey, IsLiveOps);
            if(TradePrice.HasValue)
            {
                output.WriteMember(TradePriceKey, TradePrice.Value);
            }
            if(QualifyingBet.HasValue)
            {
                output.WriteMember(QualifyingBetKey, QualifyingBet.Value);
            }
            if(Multiplier.HasValue)
            {
                output.WriteMember(MultiplierKey, Multiplier.Value);
            }
            output.WriteMember(TradeDescriptionKey, TradeDescription);
            // This is tested against null rather than HasValue because it is a reference type; an
            // empty string still passes and is written.
            if(AssetBundleUrl != null)
            {
                output.WriteMember(AssetBundleUrlKey, AssetBundleUrl);
            }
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
            var writer = new JSonWriter();
            // WriteObject opens the enclosing object, since Write adds members only; the string is
            // taken after the using block has closed it.
            using(var objectItem = writer.WriteObject())
            {
                objectItem.Write(this);
            }
            return writer.ToString();
        }
    }
}
