/*
 * Builds a list of writable storage devices on Android from the text output of df and mount, both
 * run through a Java helper, and finds which device holds a given file. GetStorageDevices first
 * reads df into a table of size, used and free bytes keyed by its first column. It then turns each
 * read-write mount line into a StorageDevice that takes its sizes from that table by mount point.
 * Entries with the same device name and identical figures are merged, and those whose size stayed
 * zero are dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using System.IO;

namespace SelneTia.CyleBex.Infrastructure.OS
{
    public class DiskUtil
    {
        /// <summary>
        /// One storage device as seen by mount: device name, filesystem type, mount options, one or
        /// more mount locations, and byte figures copied from df when found.
        /// </summary>
        private class StorageDevice : IStorageInformation
        {
            private readonly IList<string> _location = new List<string>();

            /// <summary>
            /// Expects exactly one space or tab between fields, read as device, mount point,
            /// filesystem type and comma-separated options; a line with fewer than four fields
            /// throws, and the caller logs and skips it. Sizes are looked up by mount point, so
            /// they stay zero unless df listed the same path.
            /// </summary>
            public StorageDevice(string config, Dictionary<string, StorageDeviceInfo> devices)
            {
                var split = config.Split(new[] { ' ', '\t' });

                this.Device = split[0];
                this.Fs = split[2];
                this.Options = split[3].Split(new[] { ',' });
                _location.Add(split[1]);

                if (devices != null)
                {
                    StorageDeviceInfo info = null;
                    if (devices.TryGetValue(split[1], out info))
                    {
                        this.Size = info.Size;
                        this.Used = info.Used;
                        this.Free = info.Free;
                    }
                }
            }

            public string Device { get; private set; }
            public ICollection<string> MountLocations { get { return _location; } }
            public string Fs { get; private set; }
            public string[] Options { get; private set; }
            public long Size { get; private set; }
            public long Used { get; private set; }
            public long Free { get; private set; }

            /// <summary>
            /// Free and the threshold are both bytes; a device with exactly the threshold left
            /// counts as out of space.
            /// </summary>
            public bool IsOutOfSpace(long threshold)
            {
                return this.Free <= threshold;
            }

            /// <summary>
            /// Checks the directory containing location, not location itself, creating it first if
            /// missing; a path with no directory part, or any failure while creating or probing it,
            /// yields false.
            /// </summary>
            public bool AccessCheck(string location)
            {
                var directory = Path.GetDirectoryName(location);
                if (directory == null)
                    return false;

                if (!Directory.Exists(directory))
                {
                    try
                    {
                        Directory.CreateDirectory(directory);
                    }
                    catch
                    {
                        return false;
                    }
                }

                try
                {
                    // A positive answer from the Java helper ends the check; otherwise a file
                    // named dummy is created and deleted in the directory, and only that
                    // succeeding returns true.
                    if (OsUtils.JavaCall<bool>("com.selnetia.android.DiskUtils", "canWrite", directory))
                        return true;

                    //fully test
                    location = Path.Combine(directory, "dummy");
                    File.Create(location).Dispose();
                    File.Delete(location);
                }
                catch
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Joins each mount location to relativePath by plain concatenation, so relativePath
            /// needs its own leading separator, e.g. "/mnt/x" + "/data/a.bin"; locations are tried
            /// in the order they were added, and the first that passes AccessCheck wins.
            /// </summary>
            public bool LookupAccessibleRedirection(string relativePath, out string fullPath)
            {
                foreach (var location in _location)
                {
                    fullPath = location + relativePath;

                    if (AccessCheck(fullPath))
                        return true;
                }

                fullPath = null;
                return false;
            }

            /// <summary>
            /// Treats the other mount as the same storage only when its size, used and free figures
            /// all match; it then adds any locations not already held and returns true, otherwise
            /// it changes nothing and returns false. The caller compares device names.
            /// </summary>
            public bool Merge(StorageDevice device)
            {
                if (this.Size != device.Size || this.Used != device.Used || this.Free != device.Free)
                    return false;

                foreach (var location in device._location)
                {
                    bool found = false;
                    foreach (var ourLocation in _location)
                    {
                        if (ourLocation.Equals(location))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found == false)
                        _location.Add(location);
                }
                return true;
            }

        }

        /// <summary>
        /// Byte figures parsed from one df line.
        /// </summary>
        private class StorageDeviceInfo
        {
            public long Size;
            public long Used;
            public long Free;
        }

        /// <summary>
        /// Asks the Java helper for the path, passing the activity Unity currently holds; the
        /// external-storage properties below do the same with other helper methods.
        /// </summary>
        public static string InternalStoragePath
        {
            get
            {
                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                    return OsUtils.JavaCall<string>("com.selnetia.android.DiskUtils", "GetInternalStoragePath", currentActivity);
                }
            }
        }

        public static string ExternalStoragePath
        {
            get
            {
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                return OsUtils.JavaCall<string>("com.selnetia.android.DiskUtils", "GetExternalStoragePath", currentActivity);
            }
        }

        public static string ExternalStoragePathFiles
        {
            get
            {
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                return OsUtils.JavaCall<string>("com.selnetia.android.DiskUtils", "GetExternalStoragePathEx", currentActivity);
            }
        }

        public static bool ShouldShowRequestAccessToExternalStorage
        {
            get
            {
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                return OsUtils.JavaCall<bool>("com.selnetia.android.DiskUtils", "ShouldShowRequestAccessToExternalStorage", currentActivity);
            }
        }

        public static bool RequestAccessToExternalStorage()
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            return OsUtils.JavaCall<bool>("com.selnetia.android.DiskUtils", "RequestAccessToExternalStorage", currentActivity);
        }

        #region InternalMethods

        /// <summary>
        /// Parses a df size with an optional binary suffix, multiplying by 1024 per step: "1.5G"
        /// gives 1.5 × 1024³ = 1610612736 bytes and "512" gives 512. The invariant culture makes
        /// the dot the decimal mark, the result is truncated to a whole number, and non-numeric
        /// text throws.
        /// </summary>
        private static long ConvertBytes(string number)
        {
            double result = 0.0;
            if (number.EndsWith("K", StringComparison.OrdinalIgnoreCase))
            {
                result = 1024.0 * double.Parse(number.Replace("K", string.Empty), CultureInfo.InvariantCulture);
            }
            else if (number.EndsWith("M", StringComparison.OrdinalIgnoreCase))
            {
                result = 1024.0 * 1024.0 * double.Parse(number.Replace("M", string.Empty), CultureInfo.InvariantCulture);
            }
            else if (number.EndsWith("G", StringComparison.OrdinalIgnoreCase))
            {
                result = 1024.0 * 1024.0 * 1024.0 * double.Parse(number.Replace("G", string.Empty), CultureInfo.InvariantCulture);
            }
            else if (number.EndsWith("T", StringComparison.OrdinalIgnoreCase))
            {
                result = 1024.0 * 1024.0 * 1024.0 * 1024.0 * double.Parse(number.Replace("T", string.Empty), CultureInfo.InvariantCulture);
            }
            else
            {
                result = double.Parse(number, CultureInfo.InvariantCulture);
            }

            return (long)result;
        }

        #endregion

        /// <summary>
        /// Resolves filename to an absolute path and returns the device whose mount point is the
        /// longest one prefixing it, with that mount and the remainder. Returns nulls when none matches.
        /// </summary>
        public static IStorageInformation GetDeviceInfo(string filename, out string location, out string relative)
        {
            // Each call runs df and mount again, and the Java helper makes the file name absolute
            // before matching.
            var devices = GetStorageDevices();
            filename = OsUtils.JavaCall<string>("com.selnetia.android.DiskUtils", "getAbsoluteFile", filename);

            IStorageInformation best = null;
            string bestLoc = null;
            // Longest prefix wins: with mounts "/storage" and "/storage/emulated",
            // "/storage/emulated/0/a.txt" matches both and picks "/storage/emulated", so relative
            // becomes "/0/a.txt"; on equal lengths the first match found is kept.
            foreach (var device in devices)
                foreach (var loc in device.MountLocations)
                    if (filename.StartsWith(loc) && (bestLoc == null || loc.Length > bestLoc.Length))
                    {
                        bestLoc = loc;
                        best = device;
                    }

            location = bestLoc;
            relative = best == null ? null : filename.Substring(bestLoc.Length);
            return best;
        }

        public static IList<IStorageInformation> GetStorageDevices()
        {
            var statFs = new Dictionary<string, StorageDeviceInfo>();

            // Appending a newline also turns a null result into a lone newline, since C#
            // concatenation treats null as empty, so Split always has text to work on.
            var dfOutputLines = (OsUtils.JavaCall<string>("com.selnetia.android.DiskUtils", "getProcessOutput", "df") + "\n").Split('\n');

            foreach (var outputLine in dfOutputLines)
            {
                var tokens = outputLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Lines with fewer than five fields are skipped; a line whose size fields are not
                // numbers, such as a column header, makes ConvertBytes throw and is logged by the
                // catch below.
                if (tokens.Length < 5)
                    continue;

                try
                {
                    var size = new StorageDeviceInfo
                    {
                        Size = ConvertBytes(tokens[1]),
                        Used = ConvertBytes(tokens[2]),
                        Free = ConvertBytes(tokens[3]),
                    };
                    if (size.Size <= 0)
                        continue;

                    StorageDeviceInfo other;
                    // When the same first column appears twice with different figures, each field
                    // keeps the smaller value, e.g. free space of 4G and 3G keeps 3G.
                    if (statFs.TryGetValue(tokens[0], out other) == true)
                    {
                        if (other.Size != size.Size || other.Free != size.Free || other.Used != size.Used)
                        {
                            statFs[tokens[0]].Size = Math.Min(other.Size, size.Size);
                            statFs[tokens[0]].Used = Math.Min(other.Used, size.Used);
                            statFs[tokens[0]].Free = Math.Min(other.Free, size.Free);
                        }
                    }
                    else
                    {
                        statFs.Add(tokens[0], size);
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug(string.Empty, "Parse DF exception: {0}", ex.ToString());
                }
            }


            var mounts = (OsUtils.JavaCall<string>("com.selnetia.android.DiskUtils", "getProcessOutput", "mount") + "\n").Split('\n'); ;
            var devices = new Dictionary<string, IList<StorageDevice>>();
            foreach (var outputLine in mounts)
            {
                // Only lines beginning with '/' are parsed, which also skips the empty line left
                // by the added newline.
                if (outputLine.Length == 0 || outputLine[0] != '/')
                    continue;

                try
                {
                    var device = new StorageDevice(outputLine, statFs);
                    // A mount counts as writable only if one of its options is exactly "rw".
                    bool readOnly = true;
                    foreach (var option in device.Options)
                    {
                        if (option.Equals("rw"))
                        {
                            readOnly = false;
                            break;
                        }
                    }

                    if (readOnly == false)
                    {
                        // A mount of an already seen device is merged into the first existing
                        // entry with equal figures, or kept as a separate entry when none match.
                        if (devices.ContainsKey(device.Device))
                        {
                            bool found = false;
                            foreach (var dev in devices[device.Device])
                            {
                                found = dev.Merge(device);
                                if (found)
                                    break;
                            }
                            if (found == false)
                                devices[device.Device].Add(device);
                        }
                        else
                        {
                            devices.Add(device.Device, new List<StorageDevice> { device });
                        }
                    }
                }
                catch
                {
                    Log.Debug(string.Empty, "*****EXCEPTION DISK UTIL [ {0} ]", outputLine);
                }
            }

            var linkedList = new List<IStorageInformation>();

            foreach (var deviceCollection in devices.Values)
                foreach (var device in deviceCollection)
                {
                    // A size of zero means the mount point had no df figures, so such devices are
                    // left out of the result.
                    if (device.Size == 0)
                        continue;
                    linkedList.Add(device);
                }
            return linkedList;
        }
    }
}
