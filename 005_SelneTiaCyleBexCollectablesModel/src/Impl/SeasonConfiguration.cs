/*
 * Describes a season: ids, name, start and end times, its albums, a completion message and its
 * rewards. Start and end travel in JSON as Unix epoch milliseconds and are held as UTC DateTime
 * values; Read converts from milliseconds, and Write converts back with tick arithmetic. Albums
 * are parsed into AlbumConfiguration and cast back to it on write, and rewards come from
 * Manufactory. Every key is read without a presence check, so Read relies on each being present.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class SeasonConfiguration : ISeasonConfiguration, IJSonSerializable
    {
        private const string IdKey = "id";

        private const string AssetIdKey = "asset_id";

        private const string NameKey = "name";

        private const string StartTsKey = "start_ts";

        private const string EndTsKey = "end_ts";

        private const string AlbumsKey = "albums";

        private const string CompletionMessageKey = "completion_message";

        private const string RewardsKey = "rewards";
        public int Id { get; set; }

        public int AssetId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Held in UTC after Read; a value set from outside may be of any kind, which Write handles
        /// by converting to universal time first.
        /// </summary>
        public DateTime StartTs { get; set; }

        public DateTime EndTs { get; set; }

        public IEnumerable<IAlbumConfiguration> Albums { get; set; }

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
            item = input[StartTsKey];
            // UnixEpochMilliseconds means the number counts milliseconds since the Unix epoch;
            // 86400000 is one day after it.
            DateTime startTs = item.ToDateTimeValue(JSonDateTimeKind.UnixEpochMilliseconds);
            // ToUniversalTime makes StartTs UTC whatever kind the parsed value has, so Write's
            // arithmetic against the UTC epoch lines up.
            StartTs = startTs.ToUniversalTime();
            item = input[EndTsKey];
            DateTime endTs = item.ToDateTimeValue(JSonDateTimeKind.UnixEpochMilliseconds);
            EndTs = endTs.ToUniversalTime();
            List<IAlbumConfiguration> albums = new List<IAlbumConfiguration>();
            foreach (IJSonObject value in input[AlbumsKey].ArrayItems)
            {
                item = value;
                albums.Add(JSon.ToObject<AlbumConfiguration>(item));
            }
            Albums = albums;
            item = input[CompletionMessageKey];
            CompletionMessage = item.StringValue;
            List<IReward> rewards = new List<IReward>();
            // Rewards is required here, unlike in SetConfiguration where it is optional; each
            // element goes to Manufactory.CreateFrom for an IReward.
            foreach (IJSonObject value in input[RewardsKey].ArrayItems)
            {
                item = value;
                rewards.Add(Manufactory.CreateFrom<IReward>(item));
            }
            Rewards = rewards;
        }

        
        public virtual void Write(IJSonWriter output)
        {
            output.WriteMember(IdKey, Id);
            output.WriteMember(AssetIdKey, AssetId);
            output.WriteMember(NameKey, Name);
            // This writes Unix epoch milliseconds, the form that Read expects, so the written text
            // reads back to the same time.
            output.WriteMember(StartTsKey, (StartTs.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / TimeSpan.TicksPerMillisecond);
            // Ticks since the epoch divided by 10000 ticks per millisecond; one day after the
            // epoch is 864000000000 ticks, giving 86400000. Integer division drops any
            // sub-millisecond part.
            output.WriteMember(EndTsKey, (EndTs.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / TimeSpan.TicksPerMillisecond);
            // Albums must be non-null and hold only AlbumConfiguration instances, as Read
            // produces; the cast throws otherwise.
            using (IJSonWriterArrayItem arrayWriter = output.WriteArray(AlbumsKey))
            {
                foreach (var item in Albums)
                {
                    var obj = (AlbumConfiguration)item;
                    using (IJSonWriterObjectItem objectWriter = arrayWriter.WriteObject())
                    {
                        objectWriter.Write(obj);
                    }
                }
            }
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
