/*
 * Holds settings read from a JSON object. developer_key and app_id are read unconditionally, while
 * events reporting is optional.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class AppsflyerConfiguration : IAppsflyerConfiguration
	{
		public string DeveloperKey { get; private set; }
		public string AppId { get; private set; }
		public bool EventReportingEnabled { get; private set; }

		public void Read(IJSonObject input)
		{
			DeveloperKey = input["developer_key"].StringValue;
			AppId = input["app_id"].StringValue;

			// Contains is checked first, so the && short-circuits and a missing key gives false
			// without indexing an absent member.
			EventReportingEnabled = (input.Contains("events_reporting_enabled")
									&& input["events_reporting_enabled"].BooleanValue);
		}
	}
}
