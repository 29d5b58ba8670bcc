/*
 * Maps the storage operations used by the file classes directly onto System.IO.File, Directory and
 * FileStream. The static shared instance serves every handle created through the public
 * constructors.
 */
using System.IO;

namespace SelneTia.CyleBex.Infrastructure.FileSystem.Impl
{
    /// <summary>
    /// Handle all interaction with dynamically managed storage.
    /// </summary>
    internal interface IVirtualStorage
    {
        bool Exists(string src);
        bool IsDirectory(string src);
        void Copy(string src, string dest, bool overwrite = false);
        void Move(string src, string dest);
        void Delete(string src);
        void WriteAllBytes(string src, byte[] bytes);
        void Create(string src);
        byte[] ReadAllBytes(string src);
        Stream GetStream(string src, bool isReadOnly = true);
        void AppendAllLines(string src, string[] lines);
        long GetFileSize(string src);
        void CreateDirectory(string src);
    }

    internal class VirtualStorage : IVirtualStorage
    {
        /// <summary>
        /// The class holds no fields, so one instance can be shared.
        /// </summary>
        public static readonly IVirtualStorage SharedInstance = new VirtualStorage();

        public bool Exists(string src)
        {
            return System.IO.File.Exists(src);
        }

        public bool IsDirectory(string src)
        {
            // GetAttributes throws for a missing path, which is why Delete calls this only after
            // checking Exists.
            return (System.IO.File.GetAttributes(src) & FileAttributes.Directory) == FileAttributes.Directory;
        }

        public void Copy(string src, string dest, bool overwrite = false)
        {
            // If overwrite is false and the destination already exists, File.Copy throws.
            System.IO.File.Copy(src, dest, overwrite);
        }

        public void Move(string src, string dest)
        {
            System.IO.File.Move(src, dest);
        }

        public void Delete(string src)
        {
            if (!Exists(src)) return;

            if (IsDirectory(src))
            {
                // The recursive flag also removes everything inside the directory.
                System.IO.Directory.Delete(src, true);
            }
            else
            {
                System.IO.File.Delete(src);
            }
        }

        public void WriteAllBytes(string src, byte[] bytes)
        {
            System.IO.File.WriteAllBytes(src, bytes);
        }

        public void AppendAllLines(string src, string[] lines)
        {
            // AppendText creates a missing file and writes UTF-8, and WriteLine ends each line
            // with Environment.NewLine.
            using (StreamWriter sw = System.IO.File.AppendText(src))
            {
                foreach (var line in lines)
                {
                    sw.WriteLine(line);
                }
            }
        }

        public void Create(string src)
        {
            // File.Create truncates an existing file and returns an open stream. Closing it at
            // once leaves an empty file and releases the handle.
            System.IO.File.Create(src).Close();
        }

        public byte[] ReadAllBytes(string src)
        {
            return System.IO.File.ReadAllBytes(src);
        }

        public Stream GetStream(string src, bool isReadOnly = true)
        {
            // FileMode.Open throws if the file is missing. The caller owns the returned stream and
            // must dispose it.
            return new FileStream(src, FileMode.Open, isReadOnly ? FileAccess.Read : FileAccess.ReadWrite);
        }

        public long GetFileSize(string src)
        {
            FileInfo info = new FileInfo(src);
            return info.Length;
        }

        public void CreateDirectory(string src)
        {
            // This creates every missing parent directory and does nothing if the directory
            // already exists.
            System.IO.Directory.CreateDirectory(src);
        }
    }
}
