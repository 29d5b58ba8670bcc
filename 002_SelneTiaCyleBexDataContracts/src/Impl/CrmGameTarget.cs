/*
 * Reads a game target that accepts either a single game_id or a game_ids array, and fills both
 * GameId and GameIds either way.
 */
using System;
using System.Collections.Generic;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmGameTarget : CrmTarget, ICrmGameTarget
	{
		private const string GameIdKey = "game_id";
		private const string GameIdsKey = "game_ids";

		public int GameId { get; private set; }

		public ICollection<int> GameIds { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.GameCrmTarget;
			// A non-null game_id wins: {"game_id":5,"game_ids":[7]} gives GameId 5 and GameIds
			// [5].
			if (input.Contains(GameIdKey) && !input[GameIdKey].IsNull)
			{
				GameId = input[GameIdKey].Int32Value;
				GameIds = new List<int> { GameId }.AsReadOnly();
			}
			else
			{
				var ids = new List<int>();
				if (input.Contains(GameIdsKey) && !input[GameIdsKey].IsNull)
				{
					foreach (var id in input[GameIdsKey].ArrayItems)
					{
						ids.Add(id.Int32Value);
					}
				}
				GameIds = ids.AsReadOnly();
				// The first listed id becomes GameId, so [7,9] gives 7. An empty or missing list
				// leaves GameId at 0 and GameIds empty.
				if (ids.Count > 0)
				{
					GameId = ids[0];
				}
			}
		}
	}
}
