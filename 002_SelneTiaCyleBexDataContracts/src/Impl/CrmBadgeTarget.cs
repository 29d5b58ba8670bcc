/*
 * Reads a badge reward target from JSON. The shared target fields come from the base reader, then
 * the badge id, the award-on text and the nested badge object are taken when each is present.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmBadgeTarget : CrmTarget, ICrmBadgeTarget
	{
		private const string BadgeIdKey = "badge_id";
		private const string AwardOnKey = "award_on";
		private const string BadgeKey = "badge";
		
		public int BadgeId { get; private set; }
		
		public string AwardOn { get; private set; }
		
		public IBadge Badge { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			// Set after base.Read, because the base resets Type to Unknown.
			Type = CrmTargetType.BadgeCrmTarget;
			if (input.Contains(BadgeIdKey))
			{
				BadgeId = input[BadgeIdKey].Int32Value;
			}
			if (input.Contains(AwardOnKey))
			{
				AwardOn = input[AwardOnKey].StringValue;
			}
			if (input.Contains(BadgeKey))
			{
				Badge = Json.ToObject<Badge>(input[BadgeKey]);
			}
		}
	}
}
