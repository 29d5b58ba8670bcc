/*
 * Logs the device's free, usable, used and total disk space in whole megabytes, then has DiskUsage
 * write its own debug log.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.Device;

namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;
    
    /// <summary>
    /// Command for logging the disk usage
    /// </summary>
    public class DiskUsageDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Logs the disk space in megabytes.
        /// </summary>
        [CommandHandler(Description = "Log Disk Usage")]
        public void LogDiskUsage()
        {
            // Each figure is read from the DiskUsage singleton and converted separately.
            Log.Info(this, "Free Space: " + BytesToMegaBytes(DiskUsage.Instance.FreeSpace));
            Log.Info(this, "Usable Space: " + BytesToMegaBytes(DiskUsage.Instance.UsableSpace));
            Log.Info(this, "Used Space: " + BytesToMegaBytes(DiskUsage.Instance.UsedSpace));
            Log.Info(this, "Total Space: " + BytesToMegaBytes(DiskUsage.Instance.TotalSpace));
            DiskUsage.Instance.DebugLog();
        }

        private long BytesToMegaBytes(long value)
        {
            // Integer division truncates twice: 5,000,000 bytes gives 4882, then 4 MB.
            return (value / 1024) / 1024;
        }
    }
}
