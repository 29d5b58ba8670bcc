/*
 * Returns one lazily created AndroidDiskUsage, built on the first Instance read and reused
 * afterwards.
 */
using SelneTia.CyleBex.Integration.Device.Impl;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Device {
    public static class DiskUsage {
        private static IDiskUsage _instance;

        public static IDiskUsage Instance {
            get {
                if (_instance == null) {
                    _instance = new AndroidDiskUsage();
                }
                return _instance;
            }
        }
    }
}
