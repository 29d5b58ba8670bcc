/*
 * Adds a sibling backup file, the full path plus ".bak", whose presence means a change is in
 * progress. Write, Clear and AppendLines copy the current file to the backup, run the change, then
 * delete the backup. If the change throws, the backup is copied back. A backup found at
 * construction, on Read or on GetStream is treated as an interrupted change and restored over the
 * file first.
 */
using System;
using System.IO;

namespace SelneTia.CyleBex.Infrastructure.FileSystem.Impl
{
    internal class TransactionalFile : File
    {
        private const string BackupExt = ".bak";

        public readonly string BackupPath;

        public TransactionalFile(string root, string relativePath) : this(root, relativePath, VirtualStorage.SharedInstance)
        {
        }

        internal TransactionalFile(string root, string relativePath, IVirtualStorage vm) : base(root, relativePath, vm)
        {
            BackupPath = FullPath + BackupExt;
            if (RollbackRequired)
            {
                Rollback();
            }
        }

        private bool RollbackRequired
        {
            get
            {
                return _virtualStorage.Exists(BackupPath);
            }
        }

        private void Rollback()
        {
            // This check is repeated here because the catch block in CommitAction calls Rollback
            // without checking RollbackRequired.
            if (_virtualStorage.Exists(BackupPath))
            {
                _virtualStorage.Copy(BackupPath, FullPath, true);
                _virtualStorage.Delete(BackupPath);
            }
            else
            {
                // No backup means the file did not exist before the failed change, so the partly
                // written file is removed.
                _virtualStorage.Delete(FullPath);
            }
        }

        private void CommitAction(Action action)
        {
            try
            {
                // A leftover backup is first restored over the file and then kept as the backup
                // for this change.
                if (RollbackRequired)
                {
                    _virtualStorage.Copy(BackupPath, FullPath, true);
                }
                else if (Exists)
                {
                    // This copies without overwrite, which works because this branch runs only
                    // when no backup exists.
                    _virtualStorage.Copy(FullPath, BackupPath);
                }
                action();
                // Removing the backup marks the change as committed.
                _virtualStorage.Delete(BackupPath);
            }
            catch
            {
                Rollback();
                throw;
            }
        }

        public override void AppendLines(string[] lines)
        {
            CommitAction(() => base.AppendLines(lines));
        }

        public override Stream GetStream(bool isReadOnly = true)
        {
            if (RollbackRequired)
            {
                Rollback();
            }
            return base.GetStream(isReadOnly);
        }

        public override void Clear()
        {
            // base.Clear calls the virtual Write, which runs this class's Write, so the clear is
            // wrapped in a nested CommitAction. The inner call sees the outer backup, writes, and
            // removes that backup. The outer delete then finds nothing to remove.
            CommitAction(base.Clear);
        }

        public override byte[] Read()
        {
            if (RollbackRequired)
            {
                Rollback();
            }
            return base.Read();
        }

        public override void Write(byte[] bytes)
        {
            CommitAction(() => base.Write(bytes));
        }

        public override void Delete()
        {
            // The backup goes first; a leftover backup would otherwise bring the deleted file back
            // on the next read or construction.
            _virtualStorage.Delete(BackupPath);
            base.Delete();
        }
    }
}
