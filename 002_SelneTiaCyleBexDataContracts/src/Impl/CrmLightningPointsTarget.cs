/*
 * Reads a lightning-points target with a point count and award-on text, skipping any key that is
 * missing or holds JSON null.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmLightningPointsTarget : CrmTarget, ICrmLightningPointsTarget
	{
		public int Points { get; private set; }
		
		public string AwardOn { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			if (input.Contains("points") && !input["points"].IsNull)
			{
				Points = input["points"].Int32Value;
			}
			if (input.Contains("award_on") && !input["award_on"].IsNull)
			{
				AwardOn = input["award_on"].StringValue;
			}
			// Assigned last, after base.Read has reset Type.
			Type = CrmTargetType.LightningPointsCrmTarget;
		}
	}
}
