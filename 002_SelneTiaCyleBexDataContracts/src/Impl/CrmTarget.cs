/*
 * Base reader for CRM targets, plus the factory that picks a subclass from a type name. Read
 * resets Type to Unknown and fills the shared fields: raw type, token, end location and target id.
 * Subclasses call it first, then set Type and read their own keys. Delivery methods and multiple
 * targets use the factory to build nested targets.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmTarget : ICrmTarget
	{
		/// <summary>
		/// Internal so that CrmMultipleTarget can use the same key when it chooses child target
		/// types.
		/// </summary>
		internal const string TypeKey = "type";
		private const string TokenKey = "token";
		private const string EndLocationKey = "end_location";
		private const string TargetIdKey = "target_id";

		public CrmTargetType Type { get; protected set; }
		
		public string RawType { get; private set; }

		public string Token { get; private set; }
		
		public ICrmEndLocation EndLocation { get; private set; }
		
		public int? TargetId { get; private set; }

		public virtual void Read(IJSonObject input)
		{
			Type = CrmTargetType.Unknown;
			if (input.Contains(TypeKey))
			{
				RawType = input[TypeKey].StringValue;
			}
			if (input.Contains(TokenKey))
			{
				Token = input[TokenKey].StringValue;
			}
			if (input.Contains(EndLocationKey))
			{
				var endLocation = input[EndLocationKey];
				// An end_location without a type key is ignored, which leaves EndLocation null. A
				// type the end-location factory does not list still yields a base CrmEndLocation.
				if (endLocation.Contains(TypeKey))
				{
					var eldLocation = CrmEndLocationFactory.Create(endLocation[TypeKey].StringValue);
					eldLocation.Read(input[EndLocationKey]);
					EndLocation = eldLocation;
				}
			}
			// TargetId stays null when the key is missing or holds JSON null.
			if (input.Contains(TargetIdKey) && !input[TargetIdKey].IsNull)
			{
				TargetId = input[TargetIdKey].Int32Value;
			}
		}
	}

	internal static class CrmTargetFactory
	{
		public static CrmTarget Create(string type)
		{
			switch (type)
			{
				case "blank":
					return new CrmBlankTarget();
				case "product_catalog":
					return new CrmCatalogTarget();
				case "coins":
					return new CrmCoinsTarget();
				case "game":
					return new CrmGameTarget();
				case "product":
					return new CrmProductTarget();
				case "url":
					return new CrmUrlTarget();
				case "allocated_item":
					return new CrmAllocatedItemTarget();
				case "rate_us":
					return new CrmRateUsTarget();
				case "push_notifications":
					return new CrmPushNotificationsTarget();
				case "facebook_connect":
					return new CrmFacebookConnectTarget();
				case "provided_email":
					return new CrmProvidedEmailTarget();
				case "game_category":
					return new CrmGameCategoryTarget();
				case "user_provided_detail":
					return new CrmUserProvidedDetailTarget();
				case "coin_shop":
					return new CrmShopTarget();
				case "loyalty_points":
					return new CrmLoyaltyPointsTarget();
				case "lightning_points":
					return new CrmLightningPointsTarget();
				case "badge":
					return new CrmBadgeTarget();
				case "multiple":
					return new CrmMultipleTarget();
				case "game_ui":
					return new CrmGameUiTarget();
				case "app_settings":
					return new CrmAppSettingsTarget();
				case "display_ad":
					return new CrmDisplayAdTarget();
				case "collectables_box":
					return new CrmCollectablesBoxTarget();
			}

			// Unlisted names, and null, fall back to a plain CrmTarget whose Type stays Unknown.
			return new CrmTarget();
		}
	}
}
