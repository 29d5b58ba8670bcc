using System.IO;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.FileManagement
{
    /// <summary>
    /// Synchronous and promise-based file access under the same paths.
    /// </summary>
    public interface IFileManager
    {
        /// <summary>
        /// Bytes taken by all files under the manager's base folder.
        /// </summary>
        long AppDiskUsage { get; }

        bool Exists(string path);
        bool IsDirectory(string path);
        bool IsFile(string path);
        void Delete(string path);

        void Write(string path, byte[] bytes);
        IPromise WriteAsync(string path, byte[] bytes);
        /// <summary>
        /// Returns an open stream that the caller must dispose.
        /// </summary>
        Stream Write(string path);

        byte[] Read(string path);
        /// <summary>
        /// overwrite replaces a file at the destination; createFolders makes its folders first.
        /// </summary>
        void Copy(string source, string destination, bool overwrite = false, bool createFolders = false);
        IPromise<byte[]> ReadAsync(string path);

        IPromise Extract(string archive, string location, bool overwrite = true);
    }
}
