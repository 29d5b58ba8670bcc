/*
 * Lazily creates an Android disk-usage implementation on the first read of Instance, then returns
 * that same object on every later read.
 */
using SelneTia.CyleBex.Infrastructure.Device.Impl;

namespace SelneTia.CyleBex.Infrastructure.Device
{
    public static class DiskUsage
    {
        private static IDiskUsage _instance;
        public static IDiskUsage Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DiskUsageAndroid();
                }
                return _instance;
            }
        }
    }
}
