/*
 * Progression meter whose reward is an allocated item. The base class reads the shared meter
 * fields, then the nested item object, if present, becomes Reward.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class AllocatedItemProgressionMeter : ProgressionMeter, IProgressionMeter<IAllocatedItem> {
        const string AllocatedItemInfoKey = "allocated_item_info";

        public AllocatedItemProgressionMeter() : base(RewardType.AllocatedItem) { }

        public IAllocatedItem Reward { get; private set; }

        public override void Read(IJSonObject input) {
            base.Read(input);

            // Without this key, Reward stays null.
            if (input.Contains(AllocatedItemInfoKey)) {
                Reward = Json.ToObject<AllocatedItem>(input[AllocatedItemInfoKey]);
            }
        }
    }
}
