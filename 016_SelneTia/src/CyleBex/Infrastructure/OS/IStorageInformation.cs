/*
 * Describes one storage device: its mount points, filesystem, options, and size, used and free
 * figures. It checks for low space against a threshold, tests whether a location is accessible,
 * and looks up an accessible full path for a relative one.
 */
namespace SelneTia.CyleBex.Infrastructure.OS
{
    using System.Collections.Generic;

    public interface IStorageInformation
    {
        string Device { get; }

        ICollection<string> MountLocations { get; }

        string Fs { get; }

        string[] Options { get; }

        long Size { get; }

        long Used { get; }

        long Free { get; }

        bool IsOutOfSpace(long threshold);

        bool LookupAccessibleRedirection(string relativePath, out string fullPath);
        bool AccessCheck(string location);
    }
}
