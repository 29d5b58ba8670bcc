/*
 * Adds an optional level delta to the shared bonus fields and derives whether a level was gained.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class LevelUpBonus : Bonus, ILevelUpBonus
	{
		public new const string TypeId = "level_up_bonus";

		private const string LevelDeltaKey = "level_delta";

		public int? LevelDelta { get; private set; }

		public bool HasLevelledUp
		{
			// A delta of 2 gives true; 0, a negative value or null gives false.
			get { return LevelDelta.HasValue && LevelDelta.Value > 0;  }
		}

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			// Reset first, so a missing or JSON-null delta leaves null.
			LevelDelta = null;
			if (input.Contains(LevelDeltaKey) && !input[LevelDeltaKey].IsNull)
			{
				LevelDelta = input[LevelDeltaKey].Int32Value;
			}
		}
	}

}
