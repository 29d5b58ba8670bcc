using System.Collections.Generic;
using System.IO;
using SelneTia.CyleBex.Infrastructure.FileManagement.Impl;
using SelneTia.CyleBex.Infrastructure.FileSystem;

namespace SelneTia.CyleBex.Infrastructure.FileManagement
{
    /// <summary>
    /// Hands out file managers and the named settings stores. A store is opened once per process,
    /// from the file "&lt;name&gt;.settings" in its root folder, and every later request for the
    /// name gets the same store. A null name is the default store.
    /// </summary>
    public static class FileManagerFactory
    {
        private const string DefaultStoreName = "settings";
        private const string StoreExtension = ".settings";

        private static readonly Dictionary<string, PersistentStore> Stores = new Dictionary<string, PersistentStore>();

        public static IFileManager CreateFileManager(string rootPath)
        {
            return new FileManager(rootPath);
        }

        /// <summary>
        /// root defaults to the application's persistent data folder and files to transactional
        /// files, so a write cut short keeps the last good copy. A store already open is left as it
        /// is.
        /// </summary>
        public static void OpenSettingStore(string name = null, string root = null, IFileFactory files = null)
        {
            name = name ?? DefaultStoreName;
            lock (Stores)
            {
                if (Stores.ContainsKey(name))
                {
                    return;
                }
                root = root ?? UnityEngine.Application.persistentDataPath;
                files = files ?? new FileFactory();
                Stores[name] = new PersistentStore(files.CreateTransactionalFile(root, name + StoreExtension));
            }
        }

        /// <summary>
        /// Opens the store with the defaults when it is not open yet.
        /// </summary>
        public static IPersistentStore CreatePersistentStore(string name = null)
        {
            name = name ?? DefaultStoreName;
            OpenSettingStore(name);
            lock (Stores)
            {
                return Stores[name];
            }
        }

        /// <summary>
        /// Empties every open store and removes its file; the stores stay open.
        /// </summary>
        public static void WipeAllPersistentData()
        {
            lock (Stores)
            {
                foreach (var store in Stores.Values)
                {
                    store.Wipe();
                }
            }
        }
    }
}
