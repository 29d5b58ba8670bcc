/*
 * Maps a template type string to a new template object that has not been read yet, so the caller
 * must still call Read on it. Sap, Wap and Fixed share one class and differ only in its Type. Any
 * other string, including null, returns null.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal static class JackpotTemplatesFactory
	{
		private const string SingleString = "single";
		private const string MultiTierString = "multi_tier";
		private const string SapString = "sap";
		private const string WapString = "wap";
		private const string FixedString = "fixed";

		public static JackpotTemplate Create(string type)
		{
			switch(type)
			{
				case SingleString:
					return new JackpotSingleTemplate();

				case MultiTierString:
					return new JackpotMultiTierTemplate();

				case SapString:
					return new InGameProgressiveJackpotTemplate(JackpotTemplateType.Sap);

				case WapString:
					return new InGameProgressiveJackpotTemplate(JackpotTemplateType.Wap);

				case FixedString:
					return new InGameProgressiveJackpotTemplate(JackpotTemplateType.Fixed);

				default:
					return null;
			}
		}
	}
}
