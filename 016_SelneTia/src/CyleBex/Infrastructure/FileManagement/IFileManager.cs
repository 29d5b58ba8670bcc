using System.IO;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.FileManagement
{
    /// <summary>
    /// Synchronous and promise-based file access under the same paths.
    /// </summary>
    public interface IFileManager
    {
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
        IPromise<byte[]> ReadAsync(string path);

        IPromise Extract(string archive, string location);
    }
}
