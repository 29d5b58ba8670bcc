/*
 * Reads a delivery method that removes a banner, naming through banner_type which delivery kind
 * the banner is.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmRemoveBannerDeliveryMethod : CrmDeliveryMethod, ICrmRemoveBannerDeliveryMethod
	{
		private const string BannerTypeKey = "banner_type";
		
		public CrmDeliveryType BannerType { get; private set; }

		public string RawBannerType { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmDeliveryType.RemoveBanner;
			if (input.Contains(BannerTypeKey))
			{
				RawBannerType = input[BannerTypeKey].StringValue;
				// Mapped with ToDeliveryType, so "in_lobby_image_special_offer_banner" gives
				// InLobbyImageSpecialOfferBanner. Unlisted text gives Unknown, while RawBannerType
				// keeps the original text.
				BannerType = ToDeliveryType(RawBannerType);
			}
			else
			{
				RawBannerType = null;
				BannerType = CrmDeliveryType.Unknown;
			}
		}
	}
}
