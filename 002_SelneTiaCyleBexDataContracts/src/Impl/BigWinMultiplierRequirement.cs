/*
 * Requirement with long thresholds for big-win multipliers. After the base fields, threshold and
 * threshold2 fill Target and SecondTarget when present; otherwise those keep their prior values.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class BigWinMultiplierRequirement : Requirement<long> {
        private const string TargetKey = "threshold";
        private const string SecondTargetKey = "threshold2";

        public BigWinMultiplierRequirement() : base(RequirementType.BigWinMultiplier) {}

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            if (input.Contains(TargetKey))
                Target = input[TargetKey].Int64Value;
            if (input.Contains(SecondTargetKey))
                SecondTarget = input[SecondTargetKey].Int64Value;
        }
    }
}
