/*
 * Gathers Android disk diagnostics and adds small rules for missions, objectives and rewards.
 * DebugLogPayload calls static methods of a Java helper class through OsUtils.JavaCall and builds
 * a map of configuration flags. It then builds one map per storage path with DumpPathPayload,
 * which asks the same helper for space figures and converts them with BytesToMegaBytes, and merges
 * those maps into the first. The mission and objective methods derive progress and completion from
 * objective states and reward counts, and TryGetCoinValue reads a coin amount out of a reward.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Missions;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.CyleBex.Infrastructure.OS;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Extensions
{
    static class CoreTechExtensions
    {
        private const string DiskUtilsClass = "com.selnetia.android.DiskUtils";

        public static IDictionary<string, object> DebugLogPayload(this IDiskUsage diskUsage)
        {
            // The Java booleans are formatted to strings, so the map values are text such as
            // "True" or "False". The two canAccessExternalMedia entries differ only in the boolean
            // argument: false for reading, true for writing.
            var logMap = new Dictionary<string, object>
                             {
                                 { "DiskUsage_0", "Disk Configuration" },
                                 { "isInstalledOnExternalStorage", string.Format("{0}", OsUtils.JavaCall<bool>(DiskUtilsClass, "isInstalledOnExternalStorage")) },
                                 { "isExternalStorageRemovable", string.Format("{0}", OsUtils.JavaCall<bool>(DiskUtilsClass, "isExternalStorageRemovable")) },
                                 { "canAccessExternalMedia for reading",string.Format("{0}", OsUtils.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", false)) },
                                 { "canAccessExternalMedia for writing",string.Format("{0}", OsUtils.JavaCall<bool>(DiskUtilsClass, "canAccessExternalMedia", true)) },
                                 { "DiskUsage_5", "Path Dump" }
                             };
            var pathLogs = new List<Dictionary<string, object>>();
            pathLogs.Add(DumpPathPayload(OsUtils.JavaCall<string>(DiskUtilsClass, "getRootPath"), "Root Path: "));
            pathLogs.Add(DumpPathPayload(OsUtils.JavaCall<string>(DiskUtilsClass, "getDataDirectoryPath"), "Data Path: "));
            pathLogs.Add(DumpPathPayload(OsUtils.JavaCall<string>(DiskUtilsClass, "getDownloadCacheDirectoryPath"), "Cache Path: "));
            pathLogs.Add(DumpPathPayload(OsUtils.JavaCall<string>(DiskUtilsClass, "getExternalStorageDirectoryPath"), "Ext Storage Path: "));
            pathLogs.Add(DumpPathPayload(OsUtils.JavaCall<string>(DiskUtilsClass, "getRawExternalStorageDirectoryPath"), "Raw Ext Storage Path: "));
            pathLogs.Add(DumpPathPayload(OsUtils.JavaCall<string>(DiskUtilsClass, "getRawEmulatedStoragePath"), "Raw Emulated Path: "));
            // The Java array is converted to a C# string array through its raw JNI handle, and
            // each path gets its own dump. Several secondary paths all produce the same key
            // "DiskUsage_Secondary Storage: ", so they share one key when merged.
            AndroidJavaObject PathAndroidJavaObject = OsUtils.JavaCall<AndroidJavaObject>(DiskUtilsClass, "getRawSecondaryStoragePaths");
            string[] secondaryStoragePaths = AndroidJNIHelper.ConvertFromJNIArray<string[]>(PathAndroidJavaObject.GetRawObject());
            foreach (string t in secondaryStoragePaths)
            {
                pathLogs.Add(DumpPathPayload(t, "Secondary Storage: "));
            }
            PathAndroidJavaObject = OsUtils.JavaCall<AndroidJavaObject>(DiskUtilsClass, "getExternalUSBPaths");
            string[] externalUsbStoragePats = AndroidJNIHelper.ConvertFromJNIArray<string[]>(PathAndroidJavaObject.GetRawObject());
            foreach (string t in externalUsbStoragePats)
            {
                pathLogs.Add(DumpPathPayload(t, "External Usb Storage: "));
            }

            // All path maps are passed in one call, and the lambda given to MergeLeft returns its
            // cv argument.
            IDictionary<string, object> result = logMap.MergeLeft((ck, cv, pv) => cv, pathLogs.ToArray());
            return result;
        }

        private static Dictionary<string, object> DumpPathPayload(string path, string msg)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // A null path from Java still yields an entry under the same key scheme, so every
            // requested path appears in the log.
            if (path != null)
            {
                StringBuilder diskUsage = new StringBuilder();
                diskUsage.AppendFormat("Dump for {0} - {1}, ", msg, path);
                diskUsage.AppendFormat("Usable space - {0}, ", BytesToMegaBytes(OsUtils.JavaCall<long>(DiskUtilsClass, "getUsableSpace", path)) + "mb");
                diskUsage.AppendFormat("Free space - {0}, ", BytesToMegaBytes(OsUtils.JavaCall<long>(DiskUtilsClass, "getFreeSpace", path)) + "mb");
                diskUsage.AppendFormat("Total space - {0}, ", BytesToMegaBytes(OsUtils.JavaCall<long>(DiskUtilsClass, "getTotalSpace", path)) + "mb");
                diskUsage.AppendFormat("Used space - {0}, ", BytesToMegaBytes(OsUtils.JavaCall<long>(DiskUtilsClass, "getUsedSpace", path)) + "mb");
                result.Add("DiskUsage_" + msg, diskUsage.ToString());
            }
            else
            {
                result.Add("DiskUsage_" + msg, "Path is null");
            }
            return result;
        }

        /// <summary>
        /// Integer division truncates twice: 5,000,000 bytes gives 4882 after the first step and 4
        /// MB after the second, so anything under 1,048,576 bytes shows as 0.
        /// </summary>
        private static long BytesToMegaBytes(long value)
        {
            return value / 1024 / 1024;
        }

        #region Mission extensions
        /// <summary>
        /// Each objective's progress is clamped to 0..1 before summing, then divided by the
        /// Objectives count: two objectives at 1.5 and 0.5 give (1 + 0.5) / 2 = 0.75.
        /// </summary>
        public static float AverageProgressExtension(this IMission mission)
        {
            return mission.Sum(o => o.AverageProgressExtension()) / (mission.Objectives.Count());
        }

        /// <summary>
        /// Counts objectives not yet completed, so a mission with no objectives counts as
        /// completed.
        /// </summary>
        public static bool IsCompleted(this IMission mission)
        {
            return mission.Count(o => !o.IsCompleted) == 0;
        }

        public static bool HasUncollectedRewards(this IMission mission)
        {
            var collected = mission.UncollectedRewards.Count();

            return mission.IsCompleted() && collected > 0;
        }

        /// <summary>
        /// A completed mission with no rewards counts as collected. Otherwise the counts of Rewards
        /// and CollectedRewards must be equal.
        /// </summary>
        public static bool IsCompletedAndCollected(this IMission mission)
        {
            var rewards = mission.Rewards.Count();
            var collected = mission.CollectedRewards.Count();

            return mission.IsCompleted() && (rewards == 0 || rewards == collected);
        }
        #endregion


        #region Objective extensions
        public static float AverageProgressExtension(this IObjective objective)
        {
            return Mathf.Clamp01(objective.AverageProgress);
        }

        public static bool HasUncollectedRewards(this IObjective objective)
        {
            var collected = objective.UncollectedRewards.Count();

            return objective.IsCompleted && collected > 0;
        }

        /// <summary>
        /// Same rule as the mission version, but completion comes from the objective's own
        /// IsCompleted flag.
        /// </summary>
        public static bool IsCompletedAndCollected(this IObjective objective)
        {
            var rewards = objective.Rewards.Count();
            var collected = objective.CollectedRewards.Count();

            return objective.IsCompleted && (rewards == 0 || rewards == collected);
        }
        #endregion

        /// <summary>
        /// coinReward is set to 0 first so the out value is defined on every path, including when
        /// false is returned.
        /// </summary>
        public static bool TryGetCoinValue(this IReward reward, out long coinReward)
        {
            coinReward = 0L;
            if (reward.Type == RewardType.Coins)
            {
                coinReward = ((IReward<long>) reward).Value;
                return true;
            }
            if(reward.Type == RewardType.Coins)
            {
                var coinValue = ((IReward<long?>) reward).Value;
                if(coinValue != null)
                {
                    coinReward = (long) coinValue;
                    return true;
                }
            }
            return false;
        }
    }
}
