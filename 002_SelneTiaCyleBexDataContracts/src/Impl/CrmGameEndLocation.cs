/*
 * An end location pointing at one game. GameId stays 0 when game_id is absent, and Type is set
 * after base.Read resets it to Unknown.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmGameEndLocation : CrmEndLocation, ICrmGameEndLocation
	{
		private const string GameIdKey = "game_id";

		public int GameId { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmEndLocationType.GameEndLocation;
			if (input.Contains(GameIdKey))
			{
				GameId = input[GameIdKey].Int32Value;
			}
		}
	}
}
