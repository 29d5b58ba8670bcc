/*
 * Maps an EnvironmentType to a name by its integer value; values past index 2 throw.
 */
namespace SelneTia.CyleBex.Infrastructure
{
	public static class EnvironmentTypeExtensions
	{
		public static readonly string[] EnvironmentNameList = new [] { "Staging", "UAT", "production" };

		public static string AsString(this EnvironmentType type)
		{
			return EnvironmentNameList[(int)type];
		}
	}

}
