/*
 * Reads a pushed batch of progression meter rewards, parsing each array item as a
 * ProgressionMeterReward.
 */
using CodeTitans.JSon;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class ProgressionMeterRewardPush : IProgressionMeterRewardPush, IJSonReadable {
        const string ProgressionMeterRewardKey = "progression_meter_rewards";
        
        public IEnumerable<IProgressionMeterReward> Rewards { get; private set; }

        public void Read(IJSonObject input) {
            // The list is created up front, so Rewards is an empty sequence, never null, when the
            // key is missing or is not an array.
            var list = new List<IProgressionMeterReward>();
            if (input.Contains(ProgressionMeterRewardKey) && input[ProgressionMeterRewardKey].IsArray) {
                foreach (IJSonObject reward in input[ProgressionMeterRewardKey].ArrayItems) {
                    list.Add(Json.ToObject<ProgressionMeterReward>(reward));
                }
            }
            Rewards = list;
        }
    }
}
