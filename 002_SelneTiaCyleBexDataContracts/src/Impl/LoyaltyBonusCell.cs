/*
 * Reads a cell of a loyalty bonus table: a level id, the raw value text, and a type string mapped
 * to LoyaltyBonusCellType. All three keys are read without a Contains check.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LoyaltyBonusCell : ILoyaltyBonusCell
    {
        public int LoyaltyLevelId { get; private set; }
        public string Value { get; private set; }
        public LoyaltyBonusCellType Type { get; private set; }

        public void Read(IJSonObject input)
        {
            LoyaltyLevelId = input["loyalty_level_id"].Int32Value;
            Value = input["value"].StringValue;

            // Matching is exact and lowercase, so "Star" or "cross" fall to Unknown. Value stays
            // the raw string whatever type is chosen.
            switch (input["type"].StringValue)
            {
                case "tick":
                    Type = LoyaltyBonusCellType.Tick;
                    break;
                case "star":
                    Type = LoyaltyBonusCellType.Star;
                    break;
                case "string":
                    Type = LoyaltyBonusCellType.String;
                    break;
                case "x":
                    Type = LoyaltyBonusCellType.X;
                    break;
                case "percent":
                    Type = LoyaltyBonusCellType.Percent;
                    break;
                default:
                    Type = LoyaltyBonusCellType.Unknown;
                    break;
            }
        }
    }
}
