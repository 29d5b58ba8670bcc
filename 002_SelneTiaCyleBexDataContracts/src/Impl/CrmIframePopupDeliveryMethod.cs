/*
 * Reads an iframe popup delivery method. After the shared delivery fields it takes the page URL,
 * the popup size text, a fractional top position, the close-button and border flags, and a
 * supported-tokens string.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmIframePopupDeliveryMethod : CrmDeliveryMethod, ICrmIframePopupDeliveryMethod
	{
		private const string UrlKey = "url";
		private const string PopupSizeKey = "popup_size";
		private const string PopupTopPositionKey = "popup_top_position";
		private const string ShowCloseButtonKey = "show_close_button";
		private const string SupportedTokensKey = "supported_tokens";
		private const string IframeBorderKey = "iframe_border";

		public string Url { get; private set; }
		
		public string PopupSize { get; private set; }
		
		public float PopupTopPosition { get; private set; }
		
		public bool ShowCloseButton { get; private set; }
		
		public string SupportedTokens { get; private set; }
		
		public bool IframeBorder { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			// Set after base.Read, because the base resets Type to Unknown first.
			Type = CrmDeliveryType.IframePopup;
			if (input.Contains(UrlKey))
			{
				Url = input[UrlKey].StringValue;
			}
			if (input.Contains(PopupSizeKey))
			{
				PopupSize = input[PopupSizeKey].StringValue;
			}
			// Unlike the image popup, the top position is read as a float, so fractional values
			// such as 0.25 are kept.
			if (input.Contains(PopupTopPositionKey))
			{
				PopupTopPosition = input[PopupTopPositionKey].SingleValue;
			}
			// Missing flags stay false here, because these are plain bools rather than nullable
			// ones.
			if (input.Contains(ShowCloseButtonKey))
			{
				ShowCloseButton = input[ShowCloseButtonKey].BooleanValue;
			}
			if (input.Contains(SupportedTokensKey))
			{
				SupportedTokens = input[SupportedTokensKey].StringValue;
			}
			if (input.Contains(IframeBorderKey))
			{
				IframeBorder = input[IframeBorderKey].BooleanValue;
			}
		}
	}
}
