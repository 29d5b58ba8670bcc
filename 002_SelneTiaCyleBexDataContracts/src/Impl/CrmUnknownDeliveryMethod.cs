/*
 * A delivery method whose Type keeps the Unknown value set by base.Read. It still reads the common
 * popup fields: a URL, an integer top position, the size text and two optional flags.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmUnknownDeliveryMethod : CrmDeliveryMethod, ICrmUnknownDeliveryMethod
	{
		private const string UrlKey = "url";
		private const string PopupTopPositionKey = "popup_top_position";
		private const string PopupSizeKey = "popup_size";
		private const string ShowCloseButtonKey = "show_close_button";
		private const string ShowFrameKey = "show_frame";

		public string Url { get; private set; }
		
		public int PopupTopPosition { get; private set; }
		
		public string PopupSize { get; private set; }
		
		/// <summary>
		/// Nullable, so an absent key reads as null rather than false.
		/// </summary>
		public bool? ShowCloseButton { get; private set; }

		public bool? ShowFrame { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			if (input.Contains(UrlKey))
			{
				Url = input[UrlKey].StringValue;
			}
			if (input.Contains(PopupTopPositionKey))
			{
				// Integer top position, which stays 0 when the key is missing.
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
		}
	}
}
