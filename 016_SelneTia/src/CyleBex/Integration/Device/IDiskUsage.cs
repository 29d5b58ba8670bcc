/*
 * Reports install location, external storage read and write availability, a storage path with its
 * usable, free, total and used space, and a debug log.
 */
namespace SelneTia.CyleBex.Integration.Device
{
    public interface IDiskUsage
    {
        bool IsInstalledOnExternalStorage { get; }
        bool IsExternalStorageAvailableForReading { get; }
        bool IsExternalStorageAvailableForWriting { get; }
        string Path { get; }
        long UsableSpace { get; }
        long FreeSpace { get; }
        long TotalSpace { get; }
        long UsedSpace { get; }

        void DebugLog();
    }
}
