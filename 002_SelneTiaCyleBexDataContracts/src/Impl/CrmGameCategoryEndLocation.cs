/*
 * An end location pointing at a game category. The category text is converted by
 * GameCategoryFactory.FromString, and GameCategory keeps its default when the key is absent.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmGameCategoryEndLocation : CrmEndLocation, ICrmGameCategoryEndLocation
	{
		private const string GameCategoryKey = "game_category";

		public GameCategory GameCategory { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmEndLocationType.GameCategoryEndLocation;
			if (input.Contains(GameCategoryKey))
			{
				GameCategory = GameCategoryFactory.FromString(input[GameCategoryKey].StringValue);
			}
		}
	}
}
