/*
 * Stores string, long and double values under string keys in three separate maps of a named
 * persistent store. The store is created on first access and then cached. Every write and every
 * RemoveKey commits immediately. Reads and writes touch only the map that matches the value's
 * type, while ContainsKey and RemoveKey search all three.
 */
using SelneTia.CyleBex.Infrastructure.FileManagement;

namespace SelneTia.Framework.Mvp.Models.PersistentStore.Impl
{
    public class PersistentStoreModel : Model, IPersistentStoreModel
    {
        public PersistentStoreModel()
        {
        }

        /// <summary>
        /// The same name feeds both Initialize and the lazy store creation, so subclasses override
        /// it to pick their store.
        /// </summary>
        protected virtual string PersistentStoreName { get { return null; } }

        protected override void Initialize()
        {
            FileManagerFactory.OpenSettingStore(PersistentStoreName, null, null);
        }

        private IPersistentStore _persistentStore;

        public IPersistentStore PersistentStore
        {
            get
            {
                if (_persistentStore == null)
                {
                    // Created on the first access to PersistentStore and reused afterwards.
                    _persistentStore = FileManagerFactory.CreatePersistentStore(
                        PersistentStoreName);
                }
                return _persistentStore;
            }
        }

        public bool ContainsKey(string key)
        {
            if (PersistentStore.Strings.ContainsKey(key))
            {
                return true;
            }
            if (PersistentStore.Numbers.ContainsKey(key))
            {
                return true;
            }
            // True if the key exists in any of the three maps, whatever the value's type.
            return PersistentStore.Reals.ContainsKey(key);
        }

        public virtual bool AddOrUpdateKeyAndValue(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            if (string.IsNullOrEmpty(value))
            {
                // Null or empty strings are refused and return false without writing, so an empty
                // string cannot be stored.
                return false;
            }
            // Each overload looks only at its own map, so one key can hold a string, a long and a
            // double at once.
            if (PersistentStore.Strings.ContainsKey(key))
            {
                PersistentStore.Strings[key] = value;
            }
            else
            {
                PersistentStore.Strings.Add(key, value);
            }
            PersistentStore.Commit();
            return true;
        }

        public virtual bool AddOrUpdateKeyAndValue(string key, long value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            if (PersistentStore.Numbers.ContainsKey(key))
            {
                PersistentStore.Numbers[key] = value;
            }
            else
            {
                PersistentStore.Numbers.Add(key, value);
            }
            PersistentStore.Commit();
            return true;
        }

        public virtual bool AddOrUpdateKeyAndValue(string key, double value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            if (PersistentStore.Reals.ContainsKey(key))
            {
                PersistentStore.Reals[key] = value;
            }
            else
            {
                PersistentStore.Reals.Add(key, value);
            }
            PersistentStore.Commit();
            return true;
        }

        public virtual bool GetValueWithKey(string key, out string value)
        {
            bool keyExists = false;
            value = null;
            // A key stored only as a number is not found here; the method returns false with value
            // null.
            if (PersistentStore.Strings.ContainsKey(key))
            {
                keyExists = true;
                value = PersistentStore.Strings[key];
            }
            return keyExists;
        }

        public virtual bool GetValueWithKey(string key, out long value)
        {
            bool keyExists = false;
            // On a miss the out value is 0, so a false return is needed to tell a miss apart from
            // a stored 0.
            value = 0;
            if (PersistentStore.Numbers.ContainsKey(key))
            {
                keyExists = true;
                value = PersistentStore.Numbers[key];
            }
            return keyExists;
        }

        public virtual bool GetValueWithKey(string key, out double value)
        {
            bool keyExists = false;
            value = 0;
            if (PersistentStore.Reals.ContainsKey(key))
            {
                keyExists = true;
                value = PersistentStore.Reals[key];
            }
            return keyExists;
        }

        public virtual bool RemoveKey(string key)
        {
            bool keyExists = false;

            // Only the first map holding the key is cleared, checked in the order Strings,
            // Numbers, Reals. A key in two maps needs two calls.
            if (PersistentStore.Strings.ContainsKey(key))
            {
                keyExists = true;
                PersistentStore.Strings.Remove(key);
            }
            else if (PersistentStore.Numbers.ContainsKey(key))
            {
                keyExists = true;
                PersistentStore.Numbers.Remove(key);
            }
            else if (PersistentStore.Reals.ContainsKey(key))
            {
                keyExists = true;
                PersistentStore.Reals.Remove(key);
            }
            // The commit runs even when no key was found.
            PersistentStore.Commit();
            return keyExists;
        }
    }
}
