using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.LiveOps.Factories;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl;

namespace SelneTia.Framework.Mvp.Models.Crms.Factories
{
	/// <summary>
	/// Turns a CRM item's target (or each target of a multiple target) into what happens when the
	/// player takes it.
	/// </summary>
	public class CrmTargetActionFactory : ILiveOpsMultiTargetActionFactory<ICrmItem>
	{
		private Func<int, IGameConfiguration> _gameById;

		/// <summary>
		/// An allocated item names its game by id; this finds the game.
		/// </summary>
		public CrmTargetActionFactory WithGameByIdFunc(Func<int, IGameConfiguration> gameById)
		{
			_gameById = gameById;
			return this;
		}

		public IEnumerable<ILiveOpsTargetAction> CreateMany(ICrmItem crm)
		{
			return CrmTargets.Of(crm).Select(Create).ToList();
		}

		private ILiveOpsTargetAction Create(ICrmTarget target)
		{
			var coins = target as ICrmCoinsTarget;
			if (coins != null)
			{
				return new LiveOpsCoinsTargetAction(coins.CoinsAmount);
			}

			var loyaltyPoints = target as ICrmLoyaltyPointsTarget;
			if (loyaltyPoints != null)
			{
				return new LiveOpsLoyaltyPointsTargetAction(loyaltyPoints.Points ?? 0);
			}

			var url = target as ICrmUrlTarget;
			if (url != null)
			{
				return new LiveOpsUrlTargetAction(url.TargetUrl);
			}

			var allocatedItem = target as ICrmAllocatedItemTarget;
			if (allocatedItem != null)
			{
				var game = _gameById(allocatedItem.AllocatedItem.GameId);
				return new LiveOpsAllocatedItemTargetAction(game == null ? new IGameConfiguration[0] : new[] { game });
			}

			var box = target as ICrmCollectablesBoxTarget;
			if (box != null)
			{
				return new LiveOpsCollectablesBoxTargetAction(box.AlbumId, box.TierId, box.OpenBox);
			}

			var displayAd = target as ICrmDisplayAdTarget;
			if (displayAd != null)
			{
				return new LiveOpsDisplayAdTargetAction(displayAd.PlacementName);
			}

			var gameUi = target as ICrmGameUiTarget;
			if (gameUi != null)
			{
				return new LiveOpsGameUiTargetAction(gameUi.UiElementType);
			}

			if (target is ICrmCatalogTarget || target is ICrmProductTarget || target is ICrmShopTarget)
			{
				return new LiveOpsShopTargetAction();
			}

			if (target is ICrmFacebookConnectTarget)
			{
				return new LiveOpsFacebookTargetAction();
			}

			if (target is ICrmPushNotificationsTarget)
			{
				return new LiveOpsPushNotificationTargetAction();
			}

			if (target is ICrmUserProvidedDetailTarget || target is ICrmProvidedEmailTarget)
			{
				return new LiveOpsFormTargetAction();
			}

			// Blank, game and category targets do nothing themselves; their end location takes the
			// player on.
			return new LiveOpsNoneTargetAction();
		}
	}

	/// <summary>
	/// The targets of a CRM item: the targets of a multiple target, or its one target.
	/// </summary>
	internal static class CrmTargets
	{
		public static IEnumerable<ICrmTarget> Of(ICrmItem crm)
		{
			var target = crm.DeliveryMethod == null ? null : crm.DeliveryMethod.Target;
			var multiple = target as ICrmMultipleTarget;
			if (multiple != null)
			{
				return multiple.Targets;
			}

			return target == null ? Enumerable.Empty<ICrmTarget>() : new[] { target };
		}
	}
}
