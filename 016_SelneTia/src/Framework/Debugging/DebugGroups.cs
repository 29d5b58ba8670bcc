/*
 * Holds string constants that name debug groups. Each constant's value is spelled exactly like its
 * own name, so callers share one spelling for every group.
 */
namespace SelneTia.Framework.Debugging
{
	public class DebugGroups
	{
		public const string User = "User";
		public const string Crms = "Crms";
		public const string Facebook = "Facebook";
		public const string Game = "Game";
		public const string Payments = "Payments";
		public const string Settings = "Settings";
		public const string NewRelic = "NewRelic";
		public const string Console = "Console";
		public const string StateMachine = "StateMachine";
		public const string Loyalty = "Loyalty";
		public const string Locale = "Locale";
		public const string Faye = "Faye";
		public const string Intercom = "Intercom";
		public const string LiveOps = "LiveOps";
	}
}
