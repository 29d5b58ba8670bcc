using CodeTitans.JSon;
using DataProvider;
using DataProvider.LobbyData;
using SelneTia.JalraTo.Core.Extensions.Framework;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Jackpots;
using SelneTia.Framework.Logging;
using SelneTia.Framework.Mvp.Models.Data.Detector;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Infrastructure.Domains;
using Stores.Lobby.Helpers;
using Stores.StoreData;
using Stores.StoreData.AssetsData;
using Stores.StoreData.AssetsData.TileData;
using Stores.StoreData.AssetsData.TileData.GameTile;
using StoreContracts = SelneTia.CyleBex.DataContracts.StoreDataContracts;
using SelneTia.Framework.Experiment.Helper;
using SelneTia.Framework.Experiment;

using GameTileAssetInformation = Stores.StoreData.AssetsData.TileData.GameTile.GameTileAssetInformation;

namespace SelneTia.JalraTo.Util
{
	public class GameTileExtensions
	{
		#region Public methods
		
		/// <summary>
		/// A real topper wins over the jackpot link type; None and UnrecognizedValue fall through
		/// to the decorator.
		/// </summary>
		public static string GetTopperOrLinkType(IGameTile gameTile, IJackpotGameDecorator gameDecorator)
		{
			string topperType = string.Empty;
			if (gameTile.Topper != GameTopper.None && gameTile.Topper != GameTopper.UnrecognizedValue)
			{
				topperType = gameTile.Topper.ToString();
			}
			else if (gameDecorator != null && gameDecorator.IsLinked)
			{
				topperType = gameDecorator.GetLinkType().ToString();
			}
			return topperType;
		}
		#endregion Public methods
	}
}
