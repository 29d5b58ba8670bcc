/*
 * Logs free, usable, used and total disk space from the DiskUsage singleton in whole megabytes,
 * then has the singleton write its own log.
 */
using SelneTia.CyleBex.Core.Logging;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.Framework.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class DiskUsageDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Logging", Description = "Log Disk Usage")]
        public void LogDiskUsage()
        {
            Log.Info(this, "Free Space: " + BytesToMegaBytes(DiskUsage.Instance.FreeSpace));
            Log.Info(this, "Usable Space: " + BytesToMegaBytes(DiskUsage.Instance.UsableSpace));
            Log.Info(this, "Used Space: " + BytesToMegaBytes(DiskUsage.Instance.UsedSpace));
            Log.Info(this, "Total Space: " + BytesToMegaBytes(DiskUsage.Instance.TotalSpace));

            DiskUsage.Instance.DebugLog();
        }

        private long BytesToMegaBytes(long value)
        {
            // Integer division truncates twice: 5,000,000 bytes gives 4,882 and then 4, so values
            // under 1 MiB show as 0.
            return value / 1024 / 1024;
        }
    }
}
