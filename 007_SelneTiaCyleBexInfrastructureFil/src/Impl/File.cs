/*
 * Wraps one path built from a root and a relative path, and sends all storage work through an
 * IVirtualStorage, which by default is the shared instance. The text methods use UTF-8 unless
 * given another encoding and hand off to the virtual byte methods. Because those byte methods are
 * virtual, a subclass that overrides them also covers text writes, clears and text reads.
 */
using System;
using System.IO;
using System.Text;

namespace SelneTia.CyleBex.Infrastructure.FileSystem.Impl
{
    internal class File : IFile
    {
        private static readonly Encoding DefaultEncoding = Encoding.UTF8;

        private readonly string Separator = System.IO.Path.DirectorySeparatorChar.ToString();
        protected readonly IVirtualStorage _virtualStorage;

        public File(string root, string relativePath) : this(root, relativePath, VirtualStorage.SharedInstance)
        {
        }

        internal File(string root, string relativePath, IVirtualStorage vm)
        {
            _virtualStorage = vm;

            // Example: root "/data" and relative "/logs/a.txt" become "/data/" and "logs/a.txt".
            // FullPath is then "/data/logs/a.txt" and Directory is "/data/logs".
            if (!root.EndsWith(Separator))
            {
                root = root + System.IO.Path.DirectorySeparatorChar;
            }
            // Path.Combine returns its second argument unchanged when that argument is rooted, so
            // the leading separator is removed. Only one separator character is removed.
            if (relativePath.StartsWith(Separator))
            {
                relativePath = relativePath.Substring(1);
            }
            FullPath = System.IO.Path.Combine(root, relativePath);
            RelativePath = relativePath;
            Directory = System.IO.Path.GetDirectoryName(FullPath);
        }

        public string FullPath { get; private set; }
        public string RelativePath { get; private set; }
        public string Directory { get; private set; }

        public long Size
        {
            get
            {
                // FileInfo.Length throws if the file is missing, so check Exists before reading
                // Size.
                return _virtualStorage.GetFileSize(FullPath);
            }
        }

        public bool IsEmpty
        {
            get
            {
                return Size == 0;
            }
        }

        public virtual void AppendLines(string[] lines)
        {
            // The directory and an empty file are created first, because appending would not
            // create missing parent directories.
            if (!Exists)
            {
                CreateFile();
            }
            _virtualStorage.AppendAllLines(FullPath, lines);
        }

        public virtual void Clear()
        {
            // This goes through the virtual Write, so a subclass's write handling also applies to
            // clearing.
            Write(new byte[] { });
        }

        public virtual byte[] Read()
        {
            return _virtualStorage.ReadAllBytes(FullPath);
        }

        public string ReadAsString(Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = DefaultEncoding;
            }
            return encoding.GetString(Read());
        }

        public virtual Stream GetStream(bool isReadOnly = false)
        {
            return _virtualStorage.GetStream(FullPath, isReadOnly);
        }

        public void Write(string data, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = DefaultEncoding;
            }
            // The virtual byte overload is called here, so an overriding class also guards string
            // writes.
            Write(encoding.GetBytes(data));
        }

        public virtual void Write(byte[] bytes)
        {
            // WriteAllBytes does not create parent directories, so they are created first.
            _virtualStorage.CreateDirectory(Directory);
            _virtualStorage.WriteAllBytes(FullPath, bytes);
        }

        public bool Exists
        {
            get
            {
                return _virtualStorage.Exists(FullPath);
            }
        }

        public virtual void Delete()
        {
            _virtualStorage.Delete(FullPath);
        }

        protected void CreateFile()
        {
            _virtualStorage.CreateDirectory(Directory);
            _virtualStorage.Create(FullPath);
        }
    }
}
