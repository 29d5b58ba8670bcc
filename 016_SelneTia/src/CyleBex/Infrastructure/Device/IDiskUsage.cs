/*
 * Reports whether the app is installed on external storage and whether that storage can be read or
 * written. It gives space figures for its path and can compute usable space for any path.
 */
namespace SelneTia.CyleBex.Infrastructure.Device
{
    using System.IO;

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
        long GetUsableSpace(string path);
    }
}
