/*
 * Reads a delivery method that removes a tile. It maps a tile type to a delivery kind and keeps a
 * tile action id.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmRemoveImageTileDeliveryMethod : CrmDeliveryMethod, ICrmRemoveImageTileDeliveryMethod
	{
		/// <summary>
		/// This is the same "type" key the base reads into RawType, so RawTileType matches RawType;
		/// for example "remove_tile_image" makes TileType RemoveTile.
		/// </summary>
		private const string TileTypeKey = "type";
		private const string TileActionIdKey = "tile_action_id";
		
		public CrmDeliveryType TileType { get; private set; }

		public string RawTileType { get; private set; }

		public string TileActionId { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmDeliveryType.RemoveTile;
			if (input.Contains(TileTypeKey))
			{
				RawTileType = input[TileTypeKey].StringValue;
				TileType = ToDeliveryType(RawTileType);
			}
			else
			{
				RawTileType = null;
				TileType = CrmDeliveryType.Unknown;
			}
			if (input.Contains(TileActionIdKey))
			{
				TileActionId = input[TileActionIdKey].StringValue;
			}
		}
	}
}
