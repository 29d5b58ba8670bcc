/*
 * Reads two bonus settings from a JSON object: a required collect flag and an optional toast
 * threshold.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class BonusConfiguration : IBonusConfiguration
	{
		public bool LevelUpCollectEnabled { get; private set; }
		public int? LevelUpToastThreshold { get; private set; }

		public void Read(IJSonObject input)
		{
			LevelUpCollectEnabled = input["level_up_collect_enabled"].BooleanValue;

			// When the key is absent the threshold stays null rather than zero.
			if (input.Contains("level_up_toast_threshold"))
			{
				LevelUpToastThreshold = input["level_up_toast_threshold"].Int32Value;
			}

		}
	}
}
