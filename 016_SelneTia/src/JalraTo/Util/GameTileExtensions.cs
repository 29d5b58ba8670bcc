/*
 * Picks the label to show for a game tile's topper or jackpot link.
 */
using CodeTitans.JSon;
using SelneTia.JalraTo.Core.Extensions.Framework;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Jackpots;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.JalraTo.Util
{
	public class GameTileExtensions
	{
		#region Public methods
		
		public static string GetTopperOrLinkType(IGameTile gameTile, IJackpotGameDecorator gameDecorator)
		{
			string topperType = string.Empty;
			// A known topper wins. Only when the topper is None or Unknown is a linked decorator's
			// link type used, and otherwise the result is an empty string.
			if (gameTile.Topper != GameTopper.None && gameTile.Topper != GameTopper.Unknown)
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
