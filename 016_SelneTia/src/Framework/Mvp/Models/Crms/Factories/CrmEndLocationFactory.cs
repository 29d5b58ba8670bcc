using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations.Impl;
using SelneTia.Framework.Mvp.Models.LiveOps.Factories;

namespace SelneTia.Framework.Mvp.Models.Crms.Factories
{
	/// <summary>
	/// Where the player is taken after each target of a CRM item: a game, a category or the
	/// products of a catalog, from the target itself or from its end location; null when nowhere.
	/// </summary>
	public class CrmEndLocationFactory : ILiveOpsMultiEndLocationFactory<ICrmItem>
	{
		private Func<int, IGameConfiguration> _gameById;

		public CrmEndLocationFactory WithGameByIdFunc(Func<int, IGameConfiguration> gameById)
		{
			_gameById = gameById;
			return this;
		}

		public IEnumerable<ILiveOpsEndLocation> CreateMany(ICrmItem crm)
		{
			return CrmTargets.Of(crm).Select(target => Create(target, crm.OfferId)).ToList();
		}

		private ILiveOpsEndLocation Create(ICrmTarget target, string offerId)
		{
			var game = target as ICrmGameTarget;
			if (game != null)
			{
				return GameLocation(game.GameId);
			}

			var category = target as ICrmGameCategoryTarget;
			if (category != null)
			{
				return new LiveOpsCategoryEndLocation(category.GameCategory);
			}

			var catalogs = target is ICrmProductTarget ? ((ICrmProductTarget)target).Catalogs
				: target is ICrmCatalogTarget ? ((ICrmCatalogTarget)target).Catalogs : null;
			if (catalogs != null && catalogs.Any())
			{
				// The second catalog, when there is one, is the upsale.
				return new LiveOpsProductEndLocation(catalogs.First(), catalogs.Skip(1).FirstOrDefault(), offerId);
			}

			var gameEndLocation = target.EndLocation as ICrmGameEndLocation;
			if (gameEndLocation != null)
			{
				return GameLocation(gameEndLocation.GameId);
			}

			var categoryEndLocation = target.EndLocation as ICrmGameCategoryEndLocation;
			if (categoryEndLocation != null)
			{
				return new LiveOpsCategoryEndLocation(categoryEndLocation.GameCategory);
			}

			return null;
		}

		private ILiveOpsEndLocation GameLocation(int gameId)
		{
			var game = _gameById(gameId);
			return game == null ? null : new LiveOpsGameEndLocation(game);
		}
	}
}
