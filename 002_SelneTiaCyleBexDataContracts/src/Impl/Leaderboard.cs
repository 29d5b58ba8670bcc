/*
 * Reads error data, then treats the input itself as an array and turns each element into a
 * LeaderboardItem. The null check guards only the item loop, so with null input LeaderboardItems
 * is not assigned.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class Leaderboard : ErrorableData, ILeaderboard
	{
		public IEnumerable<ILeaderboardItem> LeaderboardItems { get; private set; }

		public override void Read(IJSonObject input)
		{
			
			base.Read(input);

			if (input != null)
			{
				var leaderboardItems = new List<ILeaderboardItem>();
				foreach (var item in input.ArrayItems)
				{
					var leaderboardItem = new LeaderboardItem();
					leaderboardItem.Read(item);
					leaderboardItems.Add(leaderboardItem);
				}
				LeaderboardItems = leaderboardItems;
			}
		}
	}
}
