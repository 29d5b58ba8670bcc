/*
 * Turns a TournamentState into a name by indexing a fixed array with its integer value.
 */
namespace SelneTia.CyleBex.Domains.Tournaments
{
	public static class TournamentStateExtensions
	{
		private static readonly string[] EventMap = { "Disabled", "Running", "Grace", "Pending", "Limbo", "Disqualified" };
		public static string AsString(this TournamentState state)
		{
			return EventMap[(int)state];
		}
	}
}
