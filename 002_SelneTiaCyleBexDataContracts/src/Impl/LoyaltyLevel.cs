/*
 * Reads a loyalty level's id, name and points needed to unlock it; all three keys are read without
 * a Contains check. Points are 64-bit, so totals beyond the int range fit.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LoyaltyLevel : ILoyaltyLevel
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public long PointsToUnlock { get; private set; }

        public void Read(IJSonObject input)
        {
            Id = input["id"].Int32Value;
            Name = input["name"].StringValue;
            PointsToUnlock = input["points_to_unlock"].Int64Value;
        }
    }
}
