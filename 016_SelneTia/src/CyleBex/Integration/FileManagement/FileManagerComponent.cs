using System.IO;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Jobs;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.FileManagement
{
    /// <summary>
    /// The Scheduler is required on the same object, presumably for the async file work; removing
    /// the attribute lets the component be added without it.
    /// </summary>
    [RequireComponent(typeof(Scheduler))]
    public class FileManagerComponent : MonoBehaviour, IFileManager
    {
        #region Unity serializable fields

        /// <summary>
        ///   <para>If this property is set, all paths will be relative to this path.</para>
        /// </summary>
        public string BasePath;

        #endregion

        /// <summary>
        /// Cached after the first access, so later changes to BasePath are ignored once Service has
        /// been read.
        /// </summary>
        private IFileManager _service;

        /// <summary>
        /// If component doesn't exist yet, instantiate it
        /// </summary>
        public IFileManager Service
        {
            // Created lazily through the singleton registry, so every FileManagerComponent shares
            // one service and only the first caller's BasePath takes effect.
            get { return _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(() => new Impl.FileManagerService(BasePath))); }
        }

        /// <summary>
        ///   <para>Returns if the 'path' exists. Path can point to a file system path or a Resources path. The path is relative to the Data path.</para>
        /// </summary>
        public bool Exists(string path)
        {
            return Service.Exists(path);
        }

        /// <summary>
        ///   <para>Returns true if path is a Directory rather than a File.</para>
        /// </summary>
        public bool IsDirectory(string path)
        {
            return Service.IsDirectory(path);
        }

        /// <summary>
        ///   <para>Returns true if path is a file rather than a directory.</para>
        /// </summary>
        public bool IsFile(string path)
        {
            return Service.IsFile(path);
        }

        /// <summary>
        ///   <para>Deletes file at path. Throws exceptions if file doesn't exist.</para>
        /// </summary>
        public void Delete(string path)
        {
            // Throws if the file does not exist; check Exists first when absence is expected.
            Service.Delete(path);
        }

        /// <summary>
        ///   <para>Write bytes to file at path.</para>
        /// </summary>
        public void Write(string path, byte[] bytes)
        {
            Service.Write(path, bytes);
        }

        /// <summary>
        ///   <para>Write bytes to file at path.</para>
        /// </summary>
        public IPromise WriteAsync(string path, byte[] bytes)
        {
            return Service.WriteAsync(path, bytes);
        }

        /// <summary>
        ///   <para>Get a System.IO.Stream from a file at path in read-write mode.</para>
        /// </summary>
        public Stream Write(string path)
        {
            // The caller owns the returned stream and must dispose it to release the file.
            return Service.Write(path);
        }

        /// <summary>
        ///   <para>Read all bytes of a file at path.</para>
        /// </summary>
        public byte[] Read(string path)
        {
            return Service.Read(path);
        }

        public long AppDiskUsage
        {
            get { return Service.AppDiskUsage; }
        }

        public void Copy(string source, string destination, bool overwrite = false, bool createFolders = false)
        {
            Service.Copy(source, destination, overwrite, createFolders);
        }

        /// <summary>
        ///   <para>Read all bytes of a file at path.</para>
        /// </summary>
        public IPromise<byte[]> ReadAsync(string path)
        {
            return Service.ReadAsync(path);
        }

        /// <summary>
        ///   <para>Extract archive (zip) to a location (directory).</para>
        /// </summary>
        public IPromise Extract(string archive, string location, bool overwrite = true)
        {
            // Returns a promise, so the extracted files are only there once it resolves; failures
            // arrive through the promise rather than as thrown exceptions.
            return Service.Extract(archive, location, overwrite);
        }
    }
}
