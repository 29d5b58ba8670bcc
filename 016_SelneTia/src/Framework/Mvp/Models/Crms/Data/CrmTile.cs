/*
 * Crm subtype for tiles. At construction it decodes the item's first asset into a texture and
 * narrows the base validity to tiles that have a real image and an allowed pairing of display
 * action and target action. Clicking marks the tile Clicked and reports the click to the item.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.LiveOps;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Crms.Data
{
	public class CrmTile : Crm, ICrmTile
	{
		public CrmTile(
			ICrmItem crmItem,
			ILiveOpsDisplayAction displayAction,
			ILiveOpsTargetAction targetAction,
			ILiveOpsEndLocation endLocation)
			: base (crmItem, displayAction, targetAction, endLocation)
		{
			// The image is decoded first because IsValidTile reads TileImage; validity is then
			// ANDed with what the base constructor set.
			TileImage = GetTextureByIndex (crmItem.Assets, 0);
			IsValid = IsValid && IsValidTile;
		}

		public CrmTile(
			ICrmItem crmItem,
			ILiveOpsDisplayAction displayAction,
			IEnumerable<ILiveOpsTargetAction> targetAction,
			IEnumerable<ILiveOpsEndLocation> endLocation)
			: base (crmItem, displayAction, targetAction, endLocation)
		{
			TileImage = GetTextureByIndex (crmItem.Assets, 0);
			IsValid = IsValid && IsValidTile;
		}

		public string Id { get { return CrmItem.OfferId; } }
		public Texture TileImage { get; private set;}

		public void ShowTile()
		{
			CrmItem.Shown(CrmAction.None);
		}

		public void ClickTile()
		{
			ResetTargetActions();
			// Unlike a banner click, a tile click also moves the live-ops state to Clicked.
			State = SelneTia.Framework.Mvp.Models.LiveOps.LiveOpsItemState.Clicked;
			CrmItem.Clicked(null, CrmAction.None);
		}

		private Texture GetTextureByIndex(ICrmAssets assets, int index)
		{
			// Starts as a 1x1 placeholder; LoadImage resizes it to the decoded image. If there are
			// no bytes at the index, it stays 1x1.
			var spriteTileImage = new Texture2D(1,1);
			byte[] imageBytes;
			if (assets.TryGetBytes(index, out imageBytes))
			{
				spriteTileImage.LoadImage(imageBytes);
			}

			return spriteTileImage;
		}

		private bool IsValidTile
		{
			get
			{
				// Rejects the placeholder: a 256x128 image passes, while a missing asset leaves a
				// 1x1 texture that fails because width must exceed 1.
				return TileImage != null
					&& TileImage.width > 1
					&& TileImage.height > 1
					&& IsDisplayAndTargetActionCombinationValid;
			}
		}

		private bool IsDisplayAndTargetActionCombinationValid
		{
			get
			{
				// A None display action cannot be combined with a form, coins or loyalty points target action.
				var isAttachedToHTML = DisplayAction as ILiveOpsNoneDisplayAction;
				if (isAttachedToHTML != null)
				{
					return !(TargetAction is ILiveOpsFormTargetAction
						|| TargetAction is ILiveOpsCoinsTargetAction
						|| TargetAction is ILiveOpsLoyaltyPointsTargetAction);
				}
				return true;
			}

		}
	}
}
