/*
 * Adds CRM tile settings to the base tile configuration: an id, a limit, a scroll interval, a name
 * and an optional image.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmTileConfiguration : TileConfiguration, ICrmTileConfiguration
	{
		public string CrmTileId { get; private set; }

		public int MaxCrms { get; private set; }

		public int ScrollInterval { get; private set; }

		public string Name { get; private set; }

		public string TileImage { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			CrmTileId = input["crm_tile_id"].StringValue;
			MaxCrms = input["max_crms"].Int32Value;
			ScrollInterval = input["scroll_interval"].Int32Value;
			Name = input["name"].StringValue;
			// Only tile_image is guarded, and it stays null when missing or JSON null. The other
			// four keys are read after base.Read without a presence check.
			if (input.Contains("tile_image") && !input["tile_image"].IsNull)
			{
				TileImage = input["tile_image"].StringValue;
			}
		}
	}
}
