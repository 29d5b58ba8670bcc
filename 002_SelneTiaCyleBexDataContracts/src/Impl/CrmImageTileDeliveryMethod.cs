/*
 * Reads an image tile delivery method. It has the image popup fields plus a secondary URL and the
 * id of the tile it targets.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmImageTileDeliveryMethod : CrmDeliveryMethod, ICrmImageTileDeliveryMethod
	{
		private const string UrlKey = "url";
		private const string SecondaryUrlKey = "secondary_url";
		private const string PopupTopPositionKey = "popup_top_position";
		private const string PopupSizeKey = "popup_size";
		private const string ShowCloseButtonKey = "show_close_button";
		private const string ShowFrameKey = "show_frame";
		/// <summary>
		/// The tile id comes from tile_id_target, not tile_id, and is kept as a string.
		/// </summary>
		private const string TileIdKey = "tile_id_target";

		public string Url { get; private set; }
		
		public int PopupTopPosition { get; private set; }
		
		public string PopupSize { get; private set; }
		
		/// <summary>
		/// Nullable flags: null means the key was absent, which is distinct from an explicit false.
		/// </summary>
		public bool? ShowCloseButton { get; private set; }

		public bool? ShowFrame { get; private set; }

		public string TileId { get; private set; }

		public string SecondaryUrl { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			// Set after base.Read, which resets Type to Unknown. Each field below is independent,
			// so a missing key leaves only that property at its default.
			Type = CrmDeliveryType.ImageTile;
			if (input.Contains(UrlKey))
			{
				Url = input[UrlKey].StringValue;
			}
			if (input.Contains(SecondaryUrlKey))
			{
				SecondaryUrl = input[SecondaryUrlKey].StringValue;
			}
			if (input.Contains(PopupTopPositionKey))
			{
				PopupTopPosition = input[PopupTopPositionKey].Int32Value;
			}
			if (input.Contains(PopupSizeKey))
			{
				PopupSize = input[PopupSizeKey].StringValue;
			}
			if (input.Contains(ShowCloseButtonKey))
			{
				ShowCloseButton = input[ShowCloseButtonKey].BooleanValue;
			}
			if (input.Contains(ShowFrameKey))
			{
				ShowFrame = input[ShowFrameKey].BooleanValue;
			}
			if (input.Contains(TileIdKey))
			{
				TileId = input[TileIdKey].StringValue;
			}
		}
	}
}
