using System.IO;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.FileManagement.Impl;

namespace SelneTia.CyleBex.Integration.FileManagement.Impl
{
    /// <summary>
    /// Thin adapter that fixes the base path once at construction and forwards every call
    /// unchanged.
    /// </summary>
    class FileManagerService : IFileManager
    {
        private readonly IFileManager _fileManager;

        public FileManagerService(string basePath)
        {
            // A null or empty base path selects the parameterless FileManager, so an empty string
            // never becomes a path prefix.
            _fileManager = string.IsNullOrEmpty(basePath) ? new FileManager() : new FileManager(basePath);
        }

        /// <summary>
        ///   <para>Returns if the 'path' exists. Path can point to a file system path or a Resources path. The path is relative to the Data path.</para>
        /// </summary>
        public bool Exists(string path)
        {
            return _fileManager.Exists(path);
        }

        /// <summary>
        ///   <para>Returns true if path is a Directory rather than a File.</para>
        /// </summary>
        public bool IsDirectory(string path)
        {
            return _fileManager.IsDirectory(path);
        }

        /// <summary>
        ///   <para>Returns true if path is a file rather than a directory.</para>
        /// </summary>
        public bool IsFile(string path)
        {
            return _fileManager.IsFile(path);
        }

        /// <summary>
        ///   <para>Deletes file at path. Throws exceptions if file doesn't exist.</para>
        /// </summary>
        public void Delete(string path)
        {
            // Throws if the file is missing, as the wrapped manager does.
            _fileManager.Delete(path);
        }

        /// <summary>
        ///   <para>Write bytes to file at path.</para>
        /// </summary>
        public void Write(string path, byte[] bytes)
        {
            _fileManager.Write(path, bytes);
        }

        /// <summary>
        ///   <para>Write bytes to file at path.</para>
        /// </summary>
        public IPromise WriteAsync(string path, byte[] bytes)
        {
            return _fileManager.WriteAsync(path, bytes);
        }

        /// <summary>
        ///   <para>Get a System.IO.Stream from a file at path in read-write mode.</para>
        /// </summary>
        public Stream Write(string path)
        {
            // Stream ownership passes to the caller, who must dispose it.
            return _fileManager.Write(path);
        }

        public long AppDiskUsage
        {
            get { return _fileManager.AppDiskUsage; }
        }

        public void Copy(string source, string destination, bool overwrite = false, bool createFolders = false)
        {
            _fileManager.Copy(source, destination, overwrite, createFolders);
        }

        /// <summary>
        ///   <para>Read all bytes of a file at path.</para>
        /// </summary>
        public byte[] Read(string path)
        {
            return _fileManager.Read(path);
        }

        /// <summary>
        ///   <para>Read all bytes of a file at path.</para>
        /// </summary>
        public IPromise<byte[]> ReadAsync(string path)
        {
            return _fileManager.ReadAsync(path);
        }

        /// <summary>
        ///   <para>Extract archive (zip) to a location (directory).</para>
        /// </summary>
        public IPromise Extract(string archive, string location, bool overwrite = true)
        {
            // Completion and errors are reported only through the returned promise.
            return _fileManager.Extract(archive, location, overwrite);
        }

    }
}
