/*
 * Builds requirement objects from JSON by their type string and defines the win and wager
 * requirements, which read a pair of long thresholds. RequirementsFactory.Create dispatches on the
 * "type" value to Json.ToObject for the matching class. WinRequirement and WagerRequirement first
 * let the generic base read the operator, then read "threshold" into Target and "threshold2" into
 * SecondTarget.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class RequirementsFactory
    {
        private const string TypeKey = "type";

        private const string LightningTierType = "lightning_tier";
        private const string WinType = "win";
        private const string WagerType = "wager";
        private const string BigWinMultiplierType = "big_win_multiplier";

        public static IRequirement Create(IJSonObject input)
        {
            switch (input[TypeKey].StringValue)
            {
                case LightningTierType: return Json.ToObject<LightningTierRequirement>(input);
                case WinType: return Json.ToObject<WinRequirement>(input);
                case WagerType: return Json.ToObject<WagerRequirement>(input);
                case BigWinMultiplierType: return Json.ToObject<BigWinMultiplierRequirement>(input);
            }
            // An unrecognised type string returns null, so callers must handle a null requirement.
            return null;
        }
    }

    internal class WinRequirement : Requirement<long>
    {
        private const string TargetKey = "threshold";
        private const string SecondTargetKey = "threshold2";

        public WinRequirement() : base(RequirementType.Win)
        {
        }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            if (input.Contains(TargetKey))
            {
                Target = input[TargetKey].Int64Value;
            }

            // When threshold2 is absent, SecondTarget stays 0; likewise Target stays 0 without
            // threshold.
            if (input.Contains(SecondTargetKey))
            {
                SecondTarget = input[SecondTargetKey].Int64Value;
            }
        }
    }

    internal class WagerRequirement : Requirement<long>
    {
        private const string TargetKey = "threshold";
        private const string SecondTargetKey = "threshold2";

        public WagerRequirement() : base(RequirementType.Wager)
        {
        }
        /// <summary>
        /// Same keys and parsing as WinRequirement; only the RequirementType passed to the base
        /// differs.
        /// </summary>
        public override void Read(IJSonObject input)
        {
            base.Read(input);

            if (input.Contains(TargetKey))
            {
                Target = input[TargetKey].Int64Value;
            }

            if (input.Contains(SecondTargetKey))
            {
                SecondTarget = input[SecondTargetKey].Int64Value;
            }
        }
    }
}
