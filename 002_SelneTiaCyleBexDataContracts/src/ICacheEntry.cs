/*
 * Mutable record of one cached file: its file name, directory, a reference count, a timestamp and
 * whether the download has finished.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICacheEntry
    {
        bool HasDownloaded { get; set; }

		string FileName { get; set; }

		string Directory { get; set; }

		int References { get; set; }

        System.DateTime Timestamp { get; set; }
    }
}
