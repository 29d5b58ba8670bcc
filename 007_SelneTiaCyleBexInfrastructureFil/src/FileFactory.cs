/*
 * Creates file handles for a root directory and a relative path, either plain ones or ones guarded
 * by a backup copy. Both kinds use the shared storage instance.
 */
using SelneTia.CyleBex.Infrastructure.FileSystem.Impl;

namespace SelneTia.CyleBex.Infrastructure.FileSystem
{
    public class FileFactory : IFileFactory
    {
        public IFile CreateFile(string root, string relative)
        {
            return new File(root, relative);
        }

        public IFile CreateTransactionalFile(string root, string relative)
        {
            return new TransactionalFile(root, relative);
        }
    }
}
