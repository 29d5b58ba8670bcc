/*
 * Lets callers create plain or backup-guarded file handles from a root and a relative path.
 */
namespace SelneTia.CyleBex.Infrastructure.FileSystem
{
    public interface IFileFactory
    {
        IFile CreateFile(string root, string relative);

        IFile CreateTransactionalFile(string root, string relative);
    }
}
