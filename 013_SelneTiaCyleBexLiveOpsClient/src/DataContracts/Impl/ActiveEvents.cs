/*
 * Holds one active-event entry and converts it to and from JSON through the IJSonSerializable pair
 * Read and Write. Read copies each present, non-null key into a nullable property, and Write emits
 * only the properties that are non-null, so a round trip keeps absent keys absent. The end date is
 * the only member that needs conversion: it travels as Unix epoch seconds and is held as a UTC
 * DateTime. ToString and ToJson wrap Write in a fresh root object so the entry can be printed as
 * JSON text.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.LiveOpsClient.DataContracts.Impl
{
    public class ActiveEvents : IActiveEvents, IJSonSerializable
    {

        /// <summary>
        /// Read and Write share these wire names, so renaming one changes both the parsed and the
        /// emitted JSON member.
        /// </summary>
        private const string IdKey = "id";
        private const string ProgressPercentageKey = "progress_percentage";
        private const string CompletedAmountKey = "completed_amount";
        private const string OverallAmountKey = "overall_amount";
        private const string EventInstanceKey = "event_instance";
        private const string EventButtonUrlKey = "event_button_url";
        private const string EventButtonWidthKey = "event_button_width";
        private const string EventButtonHeightKey = "event_button_height";
        private const string EventNotificationUrlKey = "event_notification_url";
        private const string EventNotificationWidthKey = "event_notification_width";
        private const string EventNotificationHeightKey = "event_notification_height";
        private const string EndDateKey = "end_date";
        private const string UncollectedRewardsKey = "uncollected_rewards";
        private const string TotalUnseenCollectiblesKey = "total_unseen_collectibles";
        
        /// <summary>
        /// Leaves every property null until Read or the setters assign it.
        /// </summary>
        public ActiveEvents() {}
        
        public int? Id { get; set; }

        public int? ProgressPercentage { get; set; }

        public int? CompletedAmount { get; set; }

        public int? OverallAmount { get; set; }

        public string EventInstance { get; set; }

        public string EventButtonUrl { get; set; }

        public int? EventButtonWidth { get; set; }

        public int? EventButtonHeight { get; set; }

        public string EventNotificationUrl { get; set; }

        public int? EventNotificationWidth { get; set; }

        public int? EventNotificationHeight { get; set; }

        /// <summary>
        /// Holds UTC after Read; Write accepts any kind and converts it.
        /// </summary>
        public DateTime? EndDate { get; set; }

        public int? UncollectedRewards { get; set; }

        public int? TotalUnseenCollectibles { get; set; }

        /// <summary>
        /// Read never clears a property: a key that is missing or null leaves the current value, so
        /// a reused instance keeps earlier data for those keys. For {"id": 7, "end_date": null}
        /// only Id becomes 7.
        /// </summary>
        public virtual void Read(IJSonObject input)
        {
            // Contains tests for the key before the indexer is used, and IsNull skips an explicit
            // JSON null, so both a missing key and a null value leave the property unchanged.
            if (input.Contains(IdKey) && !input[IdKey].IsNull)
            {
                var jsonObject = input[IdKey];
                Id = jsonObject.Int32Value;
            }
            if (input.Contains(ProgressPercentageKey) && !input[ProgressPercentageKey].IsNull)
            {
                var jsonObject = input[ProgressPercentageKey];
                ProgressPercentage = jsonObject.Int32Value;
            }
            if (input.Contains(CompletedAmountKey) && !input[CompletedAmountKey].IsNull)
            {
                var jsonObject = input[CompletedAmountKey];
                CompletedAmount = jsonObject.Int32Value;
            }
            if (input.Contains(OverallAmountKey) && !input[OverallAmountKey].IsNull)
            {
                var jsonObject = input[OverallAmountKey];
                OverallAmount = jsonObject.Int32Value;
            }
            if (input.Contains(EventInstanceKey) && !input[EventInstanceKey].IsNull)
            {
                var jsonObject = input[EventInstanceKey];
                EventInstance = jsonObject.StringValue;
            }
            if (input.Contains(EventButtonUrlKey) && !input[EventButtonUrlKey].IsNull)
            {
                var jsonObject = input[EventButtonUrlKey];
                EventButtonUrl = jsonObject.StringValue;
            }
            if (input.Contains(EventButtonWidthKey) && !input[EventButtonWidthKey].IsNull)
            {
                var jsonObject = input[EventButtonWidthKey];
                EventButtonWidth = jsonObject.Int32Value;
            }
            if (input.Contains(EventButtonHeightKey) && !input[EventButtonHeightKey].IsNull)
            {
                var jsonObject = input[EventButtonHeightKey];
                EventButtonHeight = jsonObject.Int32Value;
            }
            if (input.Contains(EventNotificationUrlKey) && !input[EventNotificationUrlKey].IsNull)
            {
                var jsonObject = input[EventNotificationUrlKey];
                EventNotificationUrl = jsonObject.StringValue;
            }
            if (input.Contains(EventNotificationWidthKey) && !input[EventNotificationWidthKey].IsNull)
            {
                var jsonObject = input[EventNotificationWidthKey];
                EventNotificationWidth = jsonObject.Int32Value;
            }
            if (input.Contains(EventNotificationHeightKey) && !input[EventNotificationHeightKey].IsNull)
            {
                var jsonObject = input[EventNotificationHeightKey];
                EventNotificationHeight = jsonObject.Int32Value;
            }
            if (input.Contains(EndDateKey) && !input[EndDateKey].IsNull)
            {
                var jsonObject = input[EndDateKey];
                // The value is read as seconds since the Unix epoch, matching what Write emits,
                // and ToUniversalTime then gives the stored DateTime a UTC kind.
                EndDate = jsonObject.ToDateTimeValue(JSonDateTimeKind.UnixEpochSeconds).ToUniversalTime();
            }
            if (input.Contains(UncollectedRewardsKey) && !input[UncollectedRewardsKey].IsNull)
            {
                var jsonObject = input[UncollectedRewardsKey];
                UncollectedRewards = jsonObject.Int32Value;
            }
            if (input.Contains(TotalUnseenCollectiblesKey) && !input[TotalUnseenCollectiblesKey].IsNull)
            {
                var jsonObject = input[TotalUnseenCollectiblesKey];
                TotalUnseenCollectibles = jsonObject.Int32Value;
            }
        }

        /// <summary>
        /// A member whose property is null is left out instead of being written as JSON null. Read
        /// treats both cases the same way, so output that is read back yields the same nulls.
        /// </summary>
        public virtual void Write(IJSonWriter output)
        {
            if(Id != null)
            {
                output.WriteMember(IdKey, Id.Value);
            }
            if(ProgressPercentage != null)
            {
                output.WriteMember(ProgressPercentageKey, ProgressPercentage.Value);
            }
            if(CompletedAmount != null)
            {
                output.WriteMember(CompletedAmountKey, CompletedAmount.Value);
            }
            if(OverallAmount != null)
            {
                output.WriteMember(OverallAmountKey, OverallAmount.Value);
            }
            if(EventInstance != null)
            {
                output.WriteMember(EventInstanceKey, EventInstance);
            }
            if(EventButtonUrl != null)
            {
                output.WriteMember(EventButtonUrlKey, EventButtonUrl);
            }
            if(EventButtonWidth != null)
            {
                output.WriteMember(EventButtonWidthKey, EventButtonWidth.Value);
            }
            if(EventButtonHeight != null)
            {
                output.WriteMember(EventButtonHeightKey, EventButtonHeight.Value);
            }
            if(EventNotificationUrl != null)
            {
                output.WriteMember(EventNotificationUrlKey, EventNotificationUrl);
            }
            if(EventNotificationWidth != null)
            {
                output.WriteMember(EventNotificationWidthKey, EventNotificationWidth.Value);
            }
            if(EventNotificationHeight != null)
            {
                output.WriteMember(EventNotificationHeightKey, EventNotificationHeight.Value);
            }
            // This writes the Unix epoch-seconds form that Read expects
            // for this key.
            if(EndDate != null)
            {
                // Local and unspecified kinds are converted to UTC first (.NET treats an
                // unspecified kind as local). The cast to long truncates, so an EndDate 90.5
                // seconds after the epoch is written as 90 and sub-second precision is lost on a
                // round trip.
                output.WriteMember(EndDateKey, (long)(EndDate.Value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
            }
            if(UncollectedRewards != null)
            {
                output.WriteMember(UncollectedRewardsKey, UncollectedRewards.Value);
            }
            if(TotalUnseenCollectibles != null)
            {
                output.WriteMember(TotalUnseenCollectiblesKey, TotalUnseenCollectibles.Value);
            }
        }

        /// <summary>
        /// Returns JSON text, so logging or interpolating an entry shows only its non-null members.
        /// </summary>
        public override string ToString()
        {
            return ToJson();
        }

        /// <summary>
        /// Write runs inside a root object scope on a new writer; the using block ends that scope
        /// before the text is taken from the writer.
        /// </summary>
        public string ToJson()
        {
            var writer = new JSonWriter();
            using (var scope = writer.WriteObject())
                scope.Write(this);
            return writer.ToString();
        }   
    }
}
