using UnityEngine;
using SelneTia.Framework;

namespace SelneTia.Framework
{
	/*
	 * class helps to check whether application has enough disk space or not
	 */
    public interface IDiskUtility
    {
		/*
		 * Gets or sets value in bytes as reserved(threshold) space
		 * This value used to check whether there is enough disk space or not
		 */
        long OutOfSpaceThreshold { get; set; }

		/*
		 * Gets or sets the default storage directory path to use with check
		 */
        string DefaultStorageLocation { get; set; }
		
		/*
		 * Checks if disk space that is available to the application (usable space) is 
		 * less than default(or user provided) threshold or not
		 */
        bool IsOutOfSpace { get; } 

		/*
		 * Gets available free space of the disk in bytes.
		 */
        long UsableSpace { get; }


		/*
		 * Gets free space of the disk in bytes.
		 * 
		 * FreeSpace is limited to remaining disk space and considered user's quota, 
		 * but usable space is all free disk space except user's quota and system 
		 * might need some space for its own usage.
		 * 
		 * So, related to whether your application using user's disk space or not you should
		 * prefer one of them. If your application is going to use some disk space then 
		 * UsableSpace could be more accurate, if your application is not going to use a 
		 * disk space and only runs normally then still checking whether there is free 
		 * space or not, prefer free space instead.
		 */
        long FreeSpace { get; }


		/*
		 * Gets total size of the disk in bytes.
		 * This value shouldn't be used for any size related checks, provided to user as another 
		 * public data about disk usage.
		 */
        long TotalSpace { get; }

		/*
		 * Gets total used space of the disk in bytes.
		 */
        long UsedSpace { get; }
    }
}
