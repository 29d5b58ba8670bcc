/*
 * Reads, writes, copies, deletes and unpacks files under one base folder, and measures how much
 * that folder holds. Every path goes through FullPath. Writers also go through PrepareFolder,
 * which creates any missing parent folders first. The promise variants wrap the plain calls in a
 * try, so an exception becomes a failed promise rather than being thrown to the caller.
 */
using System;
using System.IO;
using System.IO.Compression;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.FileManagement.Impl
{
    /// <summary>
    /// Files under one base folder: paths are taken relative to it (a rooted path is used as it
    /// is). The promise-based calls do their work before they return and hand back a settled
    /// promise.
    /// </summary>
    internal class FileManager : IFileManager
    {
        private readonly string _basePath;

        /// <summary>
        /// The application's persistent data folder.
        /// </summary>
        public FileManager() : this(UnityEngine.Application.persistentDataPath)
        {
        }

        public FileManager(string basePath)
        {
            _basePath = basePath;
        }

        public long AppDiskUsage
        {
            get
            {
                // An unset or missing base folder counts as using no space rather than throwing.
                if (string.IsNullOrEmpty(_basePath) || !Directory.Exists(_basePath))
                {
                    return 0;
                }
                long total = 0;
                // Sums the file lengths in every subfolder; the folders themselves add nothing.
                foreach (var file in new DirectoryInfo(_basePath).GetFiles("*", SearchOption.AllDirectories))
                {
                    total += file.Length;
                }
                return total;
            }
        }

        public bool Exists(string path)
        {
            return IsFile(path) || IsDirectory(path);
        }

        public bool IsDirectory(string path)
        {
            return Directory.Exists(FullPath(path));
        }

        public bool IsFile(string path)
        {
            return File.Exists(FullPath(path));
        }

        /// <summary>
        /// A folder goes with everything in it; a missing path throws.
        /// </summary>
        public void Delete(string path)
        {
            var fullPath = FullPath(path);
            if (Directory.Exists(fullPath))
            {
                // Recursive, so a folder that is not empty is removed together with its contents.
                Directory.Delete(fullPath, true);
            }
            else if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
            else
            {
                throw new FileNotFoundException("No file or folder to delete", fullPath);
            }
        }

        /// <summary>
        /// Creates the folders on the way and replaces a file that is there.
        /// </summary>
        public void Write(string path, byte[] bytes)
        {
            var fullPath = PrepareFolder(path);
            File.WriteAllBytes(fullPath, bytes);
        }

        public IPromise WriteAsync(string path, byte[] bytes)
        {
            var outcome = new Promise();
            try
            {
                Write(path, bytes);
            }
            catch (Exception e)
            {
                // Any failure of Write, including a folder that cannot be created, reaches the
                // caller as the promise's failure, and the promise is already settled when it is
                // returned.
                outcome.ReportFail(e);
                return outcome;
            }
            outcome.Dispatch();
            return outcome;
        }

        public Stream Write(string path)
        {
            // OpenOrCreate neither truncates nor appends, so writing from the start overwrites
            // only as many bytes as are written; the caller owns the stream and must dispose it.
            return new FileStream(PrepareFolder(path), FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }

        public void Copy(string source, string destination, bool overwrite = false, bool createFolders = false)
        {
            // Without createFolders, a missing destination folder makes File.Copy throw; without
            // overwrite, an existing destination file does too.
            var target = createFolders ? PrepareFolder(destination) : FullPath(destination);
            File.Copy(FullPath(source), target, overwrite);
        }

        public byte[] Read(string path)
        {
            return File.ReadAllBytes(FullPath(path));
        }

        public IPromise<byte[]> ReadAsync(string path)
        {
            var outcome = new Promise<byte[]>();
            byte[] bytes;
            try
            {
                bytes = Read(path);
            }
            catch (Exception e)
            {
                outcome.ReportFail(e);
                return outcome;
            }
            outcome.Dispatch(bytes);
            return outcome;
        }

        /// <summary>
        /// Files already in the location are replaced by those of the archive.
        /// </summary>
        public IPromise Extract(string archive, string location, bool overwrite = true)
        {
            var outcome = new Promise();
            try
            {
                ZipFile.ExtractToDirectory(FullPath(archive), FullPath(location), overwrite);
            }
            catch (Exception e)
            {
                outcome.ReportFail(e);
                return outcome;
            }
            outcome.Dispatch();
            return outcome;
        }

        private string FullPath(string path)
        {
            // A rooted path skips the base folder; with no base folder every path is used as
            // given, relative to the process's working directory.
            return string.IsNullOrEmpty(_basePath) || Path.IsPathRooted(path) ? path : Path.Combine(_basePath, path);
        }

        private string PrepareFolder(string path)
        {
            var fullPath = FullPath(path);
            var folder = Path.GetDirectoryName(fullPath);
            // GetDirectoryName gives null or empty for a root or a bare name, so there is no
            // folder to create; CreateDirectory does nothing for a folder that already exists.
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return fullPath;
        }
    }
}
