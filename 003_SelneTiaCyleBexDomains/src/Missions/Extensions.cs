using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions
{
    public static class Extensions
    {
        /// <summary>
        /// Turns a mission target into a value of 0 to 1
        /// </summary>
        public static float Progress(this IMissionObjectiveTarget target)
        {
            if (target.TargetValue != null)
            {
                return (float) target.Value/(float) target.TargetValue;
            }
            return 0.0f;
        }
    }
}
