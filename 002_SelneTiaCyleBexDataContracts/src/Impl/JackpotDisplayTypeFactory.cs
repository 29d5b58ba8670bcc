/*
 * Maps a jackpot display type string from JSON to JackpotDisplayType.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class JackpotDisplayTypeFactory
    {
        /// <summary>
        /// Matching is exact and case-sensitive; "super_jackpot" maps to Super, and any other value
        /// gives Unknown, including null, which a string switch sends to default.
        /// </summary>
        public static JackpotDisplayType Create(string typeString)
        {
            switch (typeString)
            {
                case "wap":
                    return JackpotDisplayType.Wap;
                case "sap":
                    return JackpotDisplayType.Sap;
                case "multi_tier":
                    return JackpotDisplayType.MultiTier;
                case "normal":
                    return JackpotDisplayType.Normal;
                case "super_jackpot":
                    return JackpotDisplayType.Super;
                case "mystery_gift":
                    return JackpotDisplayType.MysteryGift;
                default:
                    return JackpotDisplayType.Unknown;
            }
        }
    }
}
