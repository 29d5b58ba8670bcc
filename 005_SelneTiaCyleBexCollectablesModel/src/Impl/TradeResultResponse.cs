/*
 * Carries the result of a trade for one album: the player, any rewards granted, and the resulting
 * trading status. The player and rewards are built through Manufactory from their JSON, while the
 * trading status becomes a concrete TradingStatus. Only "rewarded" is optional; album id, user and
 * trading status are read without checks. Write emits the album id and the trading status, casting
 * the latter back to TradingStatus.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class TradeResultResponse : ITradeResultResponse, IJSonSerializable
    {
        private const string AlbumIdKey = "album_id";

        private const string UserKey = "user";

        private const string RewardedKey = "rewarded";

        private const string TradingStatusKey = "trading_status";
        public int AlbumId { get; set; }

        public IPlayer User { get; set; }

        public IEnumerable<IUncollectedReward> Rewarded { get; set; }

        public ITradingStatus TradingStatus { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item = input[AlbumIdKey];
            AlbumId = item.Int32Value;
            item = input[UserKey];
            User = Manufactory.CreateFrom<IPlayer>(item);
            // When "rewarded" is missing or null, Rewarded keeps its previous value, null on a new
            // instance, so callers must allow for null as well as empty.
            if (input.Contains(RewardedKey) && !input[RewardedKey].IsNull)
            {
                List<IUncollectedReward> rewarded = new List<IUncollectedReward>();
                foreach (IJSonObject value in input[RewardedKey].ArrayItems)
                {
                    item = value;
                    rewarded.Add(Manufactory.CreateFrom<IUncollectedReward>(item));
                }
                Rewarded = rewarded;
            }
            item = input[TradingStatusKey];
            // Read as the concrete TradingStatus so the cast in Write succeeds for values that
            // came from Read.
            TradingStatus = JSon.ToObject<TradingStatus>(item);
        }
        
        public virtual void Write(IJSonWriter output)
        {
            output.WriteMember(AlbumIdKey, AlbumId);
            // A TradingStatus set from another ITradingStatus implementation throws
            // InvalidCastException here.
            TradingStatus tradingStatus = (TradingStatus)TradingStatus;
            using (IJSonWriterObjectItem objectWriter = output.WriteObject(TradingStatusKey))
            {
                objectWriter.Write(tradingStatus);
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
