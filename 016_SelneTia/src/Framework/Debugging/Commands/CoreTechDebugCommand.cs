/*
 * Logs the disk figures reported by the DiskUtility singleton, one Log.Info line per figure, each
 * tagged with this command's Name.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Routing;


namespace SelneTia.Framework.Debugging.Commands
{
	public class CoreTechDebugCommand : DebugCommand
	{
		#region Command Handlers

		/// <summary>
		///     This method is used to print various stats for debugging purposes
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Logs disk usage statistics")]
		public void PrintDiskUsage()
		{
			Log.Info(Name, "Out of Space? {0}", DiskUtility.Instance.IsOutOfSpace);
			// The n0 format adds group separators and rounds away decimals in the current culture,
			// so 2048.6 prints as 2,049 in en-US.
			Log.Info(Name, "Free Space: {0}mb", DiskUtility.Instance.FreeSpace.ToString("n0"));
			Log.Info(Name, "Usable Space: {0}mb", DiskUtility.Instance.UsableSpace.ToString("n0"));
			Log.Info(Name, "Used Space: {0}mb", DiskUtility.Instance.UsedSpace.ToString("n0"));
			Log.Info(Name, "Total Space: {0}mb", DiskUtility.Instance.TotalSpace.ToString("n0"));
		}

		#endregion
	}
}
