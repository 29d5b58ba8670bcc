/*
 * Debug commands that fill and clear device storage and report free space. The fill commands write
 * zero-filled files into a "Garbage" folder under Unity's persistent data path; RemoveGarbageFiles
 * deletes that whole folder. Every fill and remove ends by logging free space. The remaining
 * commands hand asset bundle deletion to CacheUtility.
 */
using System;
using System.IO;
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Debugging;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.Framework;
using SelneTia.Framework.Debugging;
using UnityEngine;

namespace SelneTia.JalraTo.Debugging.Storage
{
    public class StorageDebugCommand : DebugCommand
    {
        private static readonly string GarbageDirectoryName = "Garbage";
        /// <summary>
        /// The placeholder takes the current tick count, so each call gets a new file name and
        /// earlier garbage files are kept.
        /// </summary>
        private static readonly string GarbageFileNameFormat = "Garbage{0}.data";

        private string GarbageDirectory
        {
            get { return Path.Combine(Application.persistentDataPath, GarbageDirectoryName); }
        }

        [CommandHandler(Group = "Storage")]
        public void FillStorage(int fileSizeInMegabytes)
        {
            var path = Path.Combine(GarbageDirectory, string.Format(GarbageFileNameFormat, DateTime.Now.Ticks));

            // CreateDirectory does nothing if the folder already exists, so it is safe to call
            // before every write.
            Directory.CreateDirectory(GarbageDirectory);

            var fs = File.Create(path);
            // Writes one mebibyte (1,048,576 bytes) per step, so 3 gives a 3,145,728-byte file; 0
            // or less leaves an empty file.
            for (int i = 0; i < fileSizeInMegabytes; i++)
            {
                // New arrays are zero-filled, so the file holds only zero bytes.
                byte[] data = new byte[1048576];
                fs.Write(data, 0, data.Length);
            }

            fs.Close();
            Log.Info(Name, "Creating garbage file: {0} of size {1}", path,fileSizeInMegabytes);
            
            PrintFreeSpace();

        }

        [CommandHandler(Group = "Storage")]
        public void FillStoragePrecisely(int fileSizeInBytes)
        {
            var path = Path.Combine(GarbageDirectory, string.Format(GarbageFileNameFormat, DateTime.Now.Ticks));

            Directory.CreateDirectory(GarbageDirectory);

            // Splits the size into whole mebibytes and a remainder: 2,500,000 bytes gives 2 full
            // blocks (2,097,152 bytes) plus 402,848 bytes.
            int megs = fileSizeInBytes / 1048576;
            int bytesLeft = fileSizeInBytes % 1048576;

            var fs = File.Create(path);

            for (int i = 0; i < megs; i++)
            {
                byte[] data = new byte[1048576];
                fs.Write(data, 0, data.Length);
            }

            // The remainder goes out in one last write; when the size is an exact multiple this
            // write is zero bytes.
            byte[] dataEx = new byte[bytesLeft];
            fs.Write(dataEx, 0, dataEx.Length);
            fs.Close();

            Log.Info(Name, "Creating garbage file: {0} of size {1} bytes", path, fileSizeInBytes);
            
            PrintFreeSpace();
        }

        [CommandHandler(Group = "Storage")]
        public void RemoveGarbageFiles()
        {
            if (Directory.Exists(GarbageDirectory))
            {
                // The recursive delete removes the folder with every garbage file in it, and the
                // folder is made again by the next fill.
                Directory.Delete(GarbageDirectory, true);
            }
            Log.Info(Name, "Removed garbage...");
            PrintFreeSpace();
        }

        [CommandHandler(Group = "Storage")]
        public void PrintFreeSpace()
        {
            // The two values come from two separate providers, labelled as megabytes and bytes.
            Log.Info(Name, "SpaceLeft: {0} Mb or {1} bytes", DiskUtility.Instance.FreeSpace, DiskUsage.Instance.FreeSpace);
        }

        [CommandHandler(Group = "Storage")]
        public void DeleteGametilesAssetBundles()
        {
            CacheUtility.DeleteGameTiles();
        }

        [CommandHandler(Group = "Storage")]
        public void DeleteCollectablesAssetBundles()
        {
            CacheUtility.DeleteCollectables();
        }

        [CommandHandler(Group = "Storage")]
        public void DeleteAllAssetBundles()
        {
            CacheUtility.DeleteAll();
        }
    }
}
