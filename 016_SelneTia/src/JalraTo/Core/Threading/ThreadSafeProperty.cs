/*
 * Holds one value of type T behind a ReaderWriterLockSlim, so many threads can read the value at
 * once. A write waits for all readers to leave and blocks everyone else while it runs, and each
 * lock is released in a finally block.
 */
using System.Threading;

namespace SelneTia.JalraTo.Core.Threading
{
    public class ThreadSafeProperty<T>
    {
        private T _value;
        private readonly ReaderWriterLockSlim _slimLocker = new ReaderWriterLockSlim();

        public ThreadSafeProperty(T defaultValue = default(T))
        {
            _value = defaultValue;
        }

        public T Value
        {
            get
            {
                _slimLocker.EnterReadLock();
                try
                { return _value; }
                finally
                { _slimLocker.ExitReadLock(); }
            }

            set
            {
                _slimLocker.EnterWriteLock();
                try
                { _value = value; }
                finally
                { _slimLocker.ExitWriteLock(); }
            }
        }
    }
}
