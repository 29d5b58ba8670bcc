/*
 * Turns a Platform into its name by indexing an array with the enum's int value, so array order
 * must match enum values.
 */
namespace SelneTia.CyleBex.Infrastructure
{
	public static class PlatformExtensions
	{
		private static readonly string[] PlatformNameList = new[] { "Unknown", "iPad", "iPhone", "Android", "Amazon" };
		public static string AsString(this Platform platform)
		{
			return PlatformNameList[(int)platform];
		}
	}
}
