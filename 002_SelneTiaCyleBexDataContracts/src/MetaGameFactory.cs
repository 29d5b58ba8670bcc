// ReSharper disable CheckNamespace
namespace SelneTia.CyleBex.DataContracts
// ReSharper restore CheckNamespace
{
	static class MetaGameFactory
	{
		/// <summary>
		/// Exact, case-sensitive match of "enabled" or "disabled"; anything else, including null,
		/// gives Unknown rather than an error.
		/// </summary>
		public static MetaGameState Create( string type ) 
		{
			switch(type)
			{
				case "enabled":
					return MetaGameState.Enabled;
				case "disabled":
					return MetaGameState.Disabled;
				default:
					return MetaGameState.Unknown;
			}
		}
	}
}
