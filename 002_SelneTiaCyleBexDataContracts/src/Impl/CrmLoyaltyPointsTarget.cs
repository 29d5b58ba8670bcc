/*
 * Reads a loyalty-points target. Points is nullable and stays null when points is missing or JSON
 * null, so 0 means an explicit zero.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmLoyaltyPointsTarget : CrmTarget, ICrmLoyaltyPointsTarget
	{
		public int? Points { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			if (input.Contains("points") && !input["points"].IsNull)
			{
				Points = input["points"].Int32Value;
			}
			Type = CrmTargetType.LoyaltyPointsCrmTarget;
		}
	}
}
