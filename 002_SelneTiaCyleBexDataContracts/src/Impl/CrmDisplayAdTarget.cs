/*
 * Reads a display-ad target whose only field of its own is the placement name. PlacementName stays
 * null when placement_name is absent.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmDisplayAdTarget : CrmTarget, ICrmDisplayAdTarget
	{
		private const string PlacementNameKey = "placement_name";

		public string PlacementName { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.DisplayAdCrmTarget;
			if (input.Contains(PlacementNameKey))
			{
				PlacementName = input[PlacementNameKey].StringValue;
			}
		}
	}
}
