/*
 * Reads an image popup delivery method: a URL, an integer top position, the size text and two
 * optional display flags.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmImagePopupDeliveryMethod : CrmDeliveryMethod, ICrmImagePopupDeliveryMethod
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
		/// Nullable, so a missing show_close_button key stays null and can be told apart from an
		/// explicit false.
		/// </summary>
		public bool? ShowCloseButton { get; private set; }

		public bool? ShowFrame { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			// Fixed after base.Read, which resets Type to Unknown.
			Type = CrmDeliveryType.ImagePopup;
			if (input.Contains(UrlKey))
			{
				Url = input[UrlKey].StringValue;
			}
			// The top position is an integer here and stays 0 when the key is missing.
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
		}
	}
}
