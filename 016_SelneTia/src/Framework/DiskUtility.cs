/*
 * Reports disk space in whole megabytes by converting byte counts from the device DiskUsage
 * singleton. It flags low space when usable space at the storage location drops below a threshold,
 * 50 MB by default. A lazily created shared instance is offered, but the constructor is public, so
 * separate instances with their own threshold and location can exist. Only UsableSpace depends on
 * DefaultStorageLocation, while the free, total and used figures come from DiskUsage properties
 * that take no path.
 */
using SelneTia.CyleBex.Core;
using UnityEngine;
 
namespace SelneTia.Framework
{
    public class DiskUtility : IDiskUtility
    {
        #region Fields
        private static IDiskUtility _instance;
        private long _minimumFreeMBsOfSpace = 50;
        /// <summary>
        /// Set from Application.persistentDataPath when an instance is constructed. Assigning
        /// DefaultStorageLocation changes which path UsableSpace queries.
        /// </summary>
        private string _defaultStorageLocation = Application.persistentDataPath;
        #endregion
 
        #region Private Methods
        private long BytesToMegaBytes (long value)
        {
            // Integer division truncates at each step. For example, 5,767,168 bytes gives 5632 KB
            // and then 5 MB, and anything under 1,048,576 bytes gives 0.
            return ((((value) / 1024) / 1024));
        }
        #endregion
        
        #region Constructors
        public DiskUtility ()
        {
            // NO-OP
        }
        #endregion
 
        #region Properties
        public static IDiskUtility Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DiskUtility ();
                }
 
                return _instance;
            }
        }
        
        public long OutOfSpaceThreshold
        {
            get
            {
                return _minimumFreeMBsOfSpace;
            }
 
            set
            {
                _minimumFreeMBsOfSpace = value;
            }
        }
 
        public string DefaultStorageLocation
        {
            get { return _defaultStorageLocation; }
            set { _defaultStorageLocation = value; }
        }
        #endregion
 
        #region IDiskUtility Interface
        public bool IsOutOfSpace
        {
            get
            {
                // Both sides are in megabytes. With the default threshold of 50, 49 usable MB
                // counts as out of space, while exactly 50 does not.
                return UsableSpace < OutOfSpaceThreshold;
            }
        }
        
        public long UsableSpace
        {
            get
            {
                return BytesToMegaBytes (SelneTia.CyleBex.Infrastructure.Device.DiskUsage.Instance.GetUsableSpace (DefaultStorageLocation));
            }
        }
 
        public long FreeSpace
        {
            get
            {
                return BytesToMegaBytes (SelneTia.CyleBex.Infrastructure.Device.DiskUsage.Instance.FreeSpace);
            }
        }
 
        public long TotalSpace
        {
            get
            {
                return BytesToMegaBytes (SelneTia.CyleBex.Infrastructure.Device.DiskUsage.Instance.TotalSpace);
            }
        }
 
        public long UsedSpace
        {
            get
            {
                return BytesToMegaBytes (SelneTia.CyleBex.Infrastructure.Device.DiskUsage.Instance.UsedSpace);
            }
        }
        #endregion
    }
}
