/*
 * Base reader for CRM delivery methods. It records the raw type text and builds the nested target,
 * and subclasses then set Type and read their own fields. ToDeliveryType maps a raw type string to
 * the enum for subclasses that refer to other delivery kinds.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmDeliveryMethod : ICrmDeliveryMethod
	{
		private const string TypeKey = "type";
		private const string TargetKey = "target";

		public CrmDeliveryType Type { get; protected set; }
		
		public ICrmTarget Target { get; private set; }
		
		public string RawType { get; private set; }

		public virtual void Read(IJSonObject input)
		{
			// Starts as Unknown. RawType is kept but not mapped here, so subclasses set Type after
			// calling this.
			Type = CrmDeliveryType.Unknown;
			if (input.Contains(TypeKey))
			{
				RawType = input[TypeKey].StringValue;
			}
			if (input.Contains(TargetKey))
			{
				var tmpTarget = input[TargetKey];
				// A target without its own type key is built as the blank target, and a type name
				// the factory does not list gets a plain CrmTarget.
				var target = CrmTargetFactory.Create(tmpTarget.Contains(TypeKey) ? tmpTarget[TypeKey].StringValue : "blank");
				target.Read(input[TargetKey]);
				Target = target;
			}
		}

		public static CrmDeliveryType ToDeliveryType(string type)
		{
			switch (type)
			{
				case "image_popup":
					return CrmDeliveryType.ImagePopup;
				case "image_promotion_code":
					return CrmDeliveryType.ImagePromotionCode;
				case "in_lobby_image_special_offer_banner":
					return CrmDeliveryType.InLobbyImageSpecialOfferBanner;
				case "remove_banner":
					return CrmDeliveryType.RemoveBanner;
				case "display_interstitial_ad":
					return CrmDeliveryType.DisplayInterstitialAd;
				case "image_tile":
					return CrmDeliveryType.ImageTile;
				case "remove_tile_image":
					return CrmDeliveryType.RemoveTile;
				case "iframe_popup":
					return CrmDeliveryType.IframePopup;
			}
			// Any unlisted string, and null, falls through the switch to Unknown; for example
			// "video" gives Unknown.
			return CrmDeliveryType.Unknown;
		}
	}
}
