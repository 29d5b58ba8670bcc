namespace SelneTia.JalraTo.Core.Extensions
{
    public static class FloatExtensions
    {
        /// <summary>
        /// Linear map of the value from one range to another, e.g. 0.5 from 0..1 to 0.2..1 gives
        /// 0.6; it is not clamped.
        /// </summary>
        public static float Remap(this float value, float from1, float to1, float from2, float to2)
        {
            return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        }
    }
}
