/*
 * A target pointing at a game category, read the same way as the end location of that kind: the
 * game_category string is converted by GameCategoryFactory.FromString when present.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmGameCategoryTarget : CrmTarget, ICrmGameCategoryTarget
	{
		private const string GameCategoryKey = "game_category";

		public GameCategory GameCategory { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.GameCategoryCrmTarget;
			if (input.Contains(GameCategoryKey))
			{
				GameCategory = GameCategoryFactory.FromString(input[GameCategoryKey].StringValue);
			}
		}
	}
}
