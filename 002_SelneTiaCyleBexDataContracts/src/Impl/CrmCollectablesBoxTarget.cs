/*
 * Reads a collectables-box target holding a tier id, an album id and an open-box flag, each
 * optional.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmCollectablesBoxTarget : CrmTarget, ICrmCollectablesBoxTarget
	{
		private const string TierIdKey = "tier_id";
		private const string AlbumIdKey = "album_id";
		private const string OpenBoxKey = "open_box";

		public int TierId { get; private set; }
		
		public int AlbumId { get; private set; }

		public bool OpenBox { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.CollectablesBoxCrmTarget;

			// Each key is checked on its own, so a missing key leaves only that property at its
			// default (0 or false). Type is set above after base.Read because the base resets it.
			if (input.Contains(TierIdKey))
			{
				TierId = input[TierIdKey].Int32Value;
			}

			if (input.Contains(AlbumIdKey))
			{
				AlbumId = input[AlbumIdKey].Int32Value;
			}

			if (input.Contains(OpenBoxKey))
			{
				OpenBox = input[OpenBoxKey].BooleanValue;
			}
		}
	}
}
