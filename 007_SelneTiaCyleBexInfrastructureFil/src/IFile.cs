/*
 * Describes one file addressed by a root and a relative path. It can read and write bytes or text,
 * append lines, clear, delete, open a stream, and report its size and whether it exists.
 */
using System.IO;
using System.Text;

namespace SelneTia.CyleBex.Infrastructure.FileSystem
{
    public interface IFile
    {
        void AppendLines(string[] lines);

        void Clear();

        byte[] Read();

        string ReadAsString(Encoding encoding = null);

        /// <summary>
        /// C# takes default arguments from the static type of the call, so a call through IFile
        /// opens read-only unless the caller passes false.
        /// </summary>
        Stream GetStream(bool isReadOnly = true);

        void Write(byte[] bytes);

        void Write(string data, Encoding encoding = null);

        string RelativePath { get; }

        string FullPath { get; }

        long Size { get; }

        bool Exists { get; }

        void Delete();

        bool IsEmpty { get; }
    }
}
