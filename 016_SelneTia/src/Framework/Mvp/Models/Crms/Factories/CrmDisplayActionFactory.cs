using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions.Impl;
using SelneTia.Framework.Mvp.Models.LiveOps.Factories;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Crms.Factories
{
	/// <summary>
	/// Decides how a CRM item is shown from its delivery method and target: an interstitial ad, or
	/// its first downloaded image as a plain popup, a catalog, a form or a choice between targets.
	/// </summary>
	public class CrmDisplayActionFactory : ILiveOpsDisplayActionFactory<ICrmItem>
	{
		public ILiveOpsDisplayAction Create(ICrmItem crm)
		{
			var deliveryMethod = crm.DeliveryMethod;
			if (deliveryMethod is ICrmDisplayInterstitialAdDeliveryMethod)
			{
				return new LiveOpsInterstitialDisplayAction();
			}

			Texture image;
			if (!(deliveryMethod is ICrmDownloadableDeliveryMethod) || !TryLoadImage(crm, out image))
			{
				return new LiveOpsNoneDisplayAction();
			}

			// The frame and the close button are shown unless the delivery method turns them off.
			bool showFrame = true;
			bool showCloseButton = true;
			var popup = deliveryMethod as ICrmImagePopupDeliveryMethod;
			var tile = deliveryMethod as ICrmImageTileDeliveryMethod;
			if (popup != null)
			{
				showFrame = popup.ShowFrame ?? true;
				showCloseButton = popup.ShowCloseButton ?? true;
			}
			else if (tile != null)
			{
				showFrame = tile.ShowFrame ?? true;
				showCloseButton = tile.ShowCloseButton ?? true;
			}

			var target = deliveryMethod.Target;
			if (target is ICrmMultipleTarget)
			{
				return new LiveOpsMultipleChoiceDisplayAction(image, showFrame, showCloseButton);
			}

			var catalog = target as ICrmCatalogTarget;
			if (catalog != null)
			{
				var products = catalog.Catalogs.SelectMany(each => each.Products).ToList();
				return new LiveOpsCatalogDisplayAction(image, showFrame, showCloseButton, products);
			}

			var form = target as ICrmUserProvidedDetailTarget;
			if (form != null)
			{
				// The form types carry the same names as the detail types.
				return new LiveOpsFormDisplayAction(image, showFrame, showCloseButton, form.TextFieldHeightRatio, (FormType)(int)form.DetailType, form.DetailTypeString);
			}

			return new LiveOpsImageDisplayAction(image, showFrame, showCloseButton);
		}

		private static bool TryLoadImage(ICrmItem crm, out Texture image)
		{
			image = null;
			byte[] bytes;
			if (crm.Assets == null || !crm.Assets.TryGetBytes(0, out bytes))
			{
				return false;
			}

			var texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			if (!texture.LoadImage(bytes))
			{
				return false;
			}

			image = texture;
			return true;
		}
	}
}
