/*
 * Wraps a persistent key-value store with three typed maps: strings, longs and doubles. The store
 * is created on first access and committed after every write or removal. Init opens the settings
 * store through the same factory. A value's type decides which map it goes in, and the maps are
 * checked separately, so the same key can end up in more than one of them.
 */
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.Framework.Mvp.Models.PersistentStore
{
    public class PersistentStoreModel : Model, IPersistentStoreModel
    {
        protected IPersistentStore _persistentStore;

        public PersistentStoreModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }

        protected override void Init()
        {
            FileManagerFactory.OpenSettingStore();
        }

        public virtual IPersistentStore PersistentStore
        {
            get
            {
                if (_persistentStore == null)
                    _persistentStore = FileManagerFactory.CreatePersistentStore();

                return _persistentStore;
            }
        }

        public virtual bool AddOrUpdateKeyAndValue(string key, string value)
        {
            // Null or empty values are refused for strings only, so a stored string cannot be
            // blanked this way; RemoveKey deletes it.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
                return false;

            // Checking first means Add never receives a key that is already present; an existing
            // key is overwritten through the indexer.
            if (PersistentStore.Strings.ContainsKey(key))
            {
                PersistentStore.Strings[key] = value;
            }
            else
            {
                PersistentStore.Strings.Add(key, value);
            }

            // Each successful write commits on its own, so writing five keys means five commits.
            PersistentStore.Commit();

            return true;
        }

        public virtual bool AddOrUpdateKeyAndValue(string key, long value)
        {
            // Only the key is validated; zero and negative numbers are stored like any other.
            if (string.IsNullOrEmpty(key))
                return false;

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
                return false;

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
            var result = false;
            value = null;

            // When the key is absent this returns false and leaves value null.
            if (PersistentStore.Strings.ContainsKey(key))
            {
                result = true;
                value = PersistentStore.Strings[key];
            }

            return result;
        }

        public virtual bool GetValueWithKey(string key, out long value)
        {
            var result = false;
            // A missing key yields 0, which only the false return tells apart from a stored 0.
            value = 0;
            if (PersistentStore.Numbers.ContainsKey(key))
            {
                result = true;
                value = PersistentStore.Numbers[key];
            }

            return result;
        }

        public virtual bool GetValueWithKey(string key, out double value)
        {
            var result = false;
            value = 0;
            if (PersistentStore.Reals.ContainsKey(key))
            {
                result = true;
                value = PersistentStore.Reals[key];
            }

            return result;
        }

        /// <summary>
        /// Checks strings, then numbers, then reals, and removes the key only from the first map
        /// that holds it; copies in the other maps stay until later calls.
        /// </summary>
        public virtual bool RemoveKey(string key)
        {
            var result = false;
            if (PersistentStore.Strings.ContainsKey(key))
            {
                result = true;
                PersistentStore.Strings.Remove(key);
            }
            else if (PersistentStore.Numbers.ContainsKey(key))
            {
                result = true;
                PersistentStore.Numbers.Remove(key);
            }
            else if (PersistentStore.Reals.ContainsKey(key))
            {
                result = true;
                PersistentStore.Reals.Remove(key);
            }

            // Commits even when nothing was removed.
            PersistentStore.Commit();
            return result;
        }
    }
}
