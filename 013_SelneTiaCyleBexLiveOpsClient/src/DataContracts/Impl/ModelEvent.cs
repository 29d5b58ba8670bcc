/*
 * Event summary holding aggregate counts and a list of active events, converted to and from JSON.
 * Read fills the scalar properties from present, non-null keys and turns the active_events array
 * into ActiveEvents objects. Write emits the same keys and writes the list as an array of nested
 * objects. Properties without a value are omitted on output, so absent keys stay absent across a
 * round trip.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;

namespace SelneTia.CyleBex.LiveOpsClient.DataContracts.Impl
{
    public class ModelEvent : IModelEvent, IJSonSerializable
    {

        /// <summary>
        /// The total_unseen_collectibles name also appears on each active event; here it belongs to
        /// the summary level.
        /// </summary>
        private const string IndexInstanceKey = "index_instance";
        private const string TotalProgressPercentageKey = "total_progress_percentage";
        private const string TotalCompletedAmountKey = "total_completed_amount";
        private const string TotalOverallAmountKey = "total_overall_amount";
        private const string TotalUncollectedRewardsKey = "total_uncollected_rewards";
        private const string TotalUnseenCollectiblesKey = "total_unseen_collectibles";
        private const string ActiveEventsKey = "active_events";
        
        public ModelEvent() {}
        
        public string IndexInstance { get; set; }

        /// <summary>
        /// Kept as a string on both read and write, whereas each active event's progress is an
        /// integer; the value passes through without parsing.
        /// </summary>
        public string TotalProgressPercentage { get; set; }

        public int? TotalCompletedAmount { get; set; }

        public int? TotalOverallAmount { get; set; }

        public int? TotalUncollectedRewards { get; set; }

        public int? TotalUnseenCollectibles { get; set; }

        public IEnumerable<IActiveEvents> ActiveEvents { get; set; }

        /// <summary>
        /// As with the other contracts, Read never clears a property, so keys missing from the
        /// input keep any earlier value.
        /// </summary>
        public virtual void Read(IJSonObject input)
        {
            if (input.Contains(IndexInstanceKey) && !input[IndexInstanceKey].IsNull)
            {
                var jsonObject = input[IndexInstanceKey];
                IndexInstance = jsonObject.StringValue;
            }
            if (input.Contains(TotalProgressPercentageKey) && !input[TotalProgressPercentageKey].IsNull)
            {
                var jsonObject = input[TotalProgressPercentageKey];
                TotalProgressPercentage = jsonObject.StringValue;
            }
            if (input.Contains(TotalCompletedAmountKey) && !input[TotalCompletedAmountKey].IsNull)
            {
                var jsonObject = input[TotalCompletedAmountKey];
                TotalCompletedAmount = jsonObject.Int32Value;
            }
            if (input.Contains(TotalOverallAmountKey) && !input[TotalOverallAmountKey].IsNull)
            {
                var jsonObject = input[TotalOverallAmountKey];
                TotalOverallAmount = jsonObject.Int32Value;
            }
            if (input.Contains(TotalUncollectedRewardsKey) && !input[TotalUncollectedRewardsKey].IsNull)
            {
                var jsonObject = input[TotalUncollectedRewardsKey];
                TotalUncollectedRewards = jsonObject.Int32Value;
            }
            if (input.Contains(TotalUnseenCollectiblesKey) && !input[TotalUnseenCollectiblesKey].IsNull)
            {
                var jsonObject = input[TotalUnseenCollectiblesKey];
                TotalUnseenCollectibles = jsonObject.Int32Value;
            }
            // Each time the key is present, the list is rebuilt from scratch and replaces any
            // previous list rather than adding to it. An empty array yields an empty list, while a
            // missing or null key leaves ActiveEvents untouched.
            if (input.Contains(ActiveEventsKey) && !input[ActiveEventsKey].IsNull)
            {
                var groupPropertyValue = new List<IActiveEvents>();
                foreach (var item in input[ActiveEventsKey].ArrayItems)
                {
                    var jsonObject = item;
                    // Each array item becomes an ActiveEvents instance, kept in array order.
                    groupPropertyValue.Add(jsonObject.ToObject<ActiveEvents>());
                }
                ActiveEvents = groupPropertyValue;
            }
        }

        /// <summary>
        /// Null members are skipped. ActiveEvents is written whenever the list is non-null, so an
        /// empty list produces an empty array, which Read turns back into an empty list.
        /// </summary>
        public virtual void Write(IJSonWriter output)
        {
            if(IndexInstance != null)
            {
                output.WriteMember(IndexInstanceKey, IndexInstance);
            }
            if(TotalProgressPercentage != null)
            {
                output.WriteMember(TotalProgressPercentageKey, TotalProgressPercentage);
            }
            if(TotalCompletedAmount != null)
            {
                output.WriteMember(TotalCompletedAmountKey, TotalCompletedAmount.Value);
            }
            if(TotalOverallAmount != null)
            {
                output.WriteMember(TotalOverallAmountKey, TotalOverallAmount.Value);
            }
            if(TotalUncollectedRewards != null)
            {
                output.WriteMember(TotalUncollectedRewardsKey, TotalUncollectedRewards.Value);
            }
            if(TotalUnseenCollectibles != null)
            {
                output.WriteMember(TotalUnseenCollectiblesKey, TotalUnseenCollectibles.Value);
            }
            if(ActiveEvents != null)
            {
                using (var arrayScope = output.WriteArray(ActiveEventsKey))
                {
                    foreach (var item in ActiveEvents)
                    {
                        // Every item must be an ActiveEvents instance, as Read produces; any other
                        // IActiveEvents implementation makes the cast throw InvalidCastException.
                        var activeEventsObject = (ActiveEvents) item; // cast to the concrete type to avoid compile problems in the generated code
                        using (var scope = arrayScope.WriteObject())
                            scope.Write(activeEventsObject);
                    }
                }
            }
        }

        public override string ToString()
        {
            return ToJson();
        }

        /// <summary>
        /// Writes the summary, including the nested array, inside a fresh root object and returns
        /// the resulting text.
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
