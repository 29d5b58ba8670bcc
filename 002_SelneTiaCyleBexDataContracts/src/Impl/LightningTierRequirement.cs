/*
 * Requirement whose target is a lightning tier id. Base fields are read first, then
 * lightning_tier_id, when present, becomes the int Target.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class LightningTierRequirement : Requirement<int> {
        #region Constructors

        public LightningTierRequirement() : base(RequirementType.LightningTier) { }

        #endregion
        private const string TargetKey = "lightning_tier_id";

        public override void Read(IJSonObject input) {
            base.Read(input);

            if (input.Contains(TargetKey))
                Target = input[TargetKey].Int32Value;
        }
    }
}
