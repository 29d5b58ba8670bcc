/*
 * Reads a lobby banner delivery method that holds an image URL and the image's width and height as
 * whole numbers.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmInLobbyImageSpecialOfferBannerDeliveryMethod : CrmDeliveryMethod, ICrmInLobbyImageSpecialOfferBannerDeliveryMethod
	{
		private const string UrlKey = "url";
		
		private const string WidthKey = "width";
		
		private const string HeightKey = "height";

		public string Url { get; private set; }
		
		public int Width { get; private set; }
		
		public int Heigth { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmDeliveryType.InLobbyImageSpecialOfferBanner;
			if (input.Contains(UrlKey))
			{
				Url = input[UrlKey].StringValue;
			}
			if (input.Contains(WidthKey))
			{
				Width = input[WidthKey].Int32Value;
			}
			if (input.Contains(HeightKey))
			{
				// The height value is stored in Heigth. It stays 0 when the height key is missing,
				// as Width does for width.
				Heigth = input[HeightKey].Int32Value;
			}
		}
	}
}
