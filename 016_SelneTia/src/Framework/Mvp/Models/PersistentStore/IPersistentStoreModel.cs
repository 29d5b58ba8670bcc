/*
 * Wraps an IPersistentStore with key-value access for string, long and double values. Writes and
 * removal return a bool, and reads return a bool with the value in an out parameter.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.FileManagement;

namespace SelneTia.Framework.Mvp.Models.PersistentStore
{
    public interface IPersistentStoreModel : IModel
    {
        IPersistentStore PersistentStore { get; }

		bool AddOrUpdateKeyAndValue(string key, string value);
		bool AddOrUpdateKeyAndValue(string key, long value);
		bool AddOrUpdateKeyAndValue(string key, double value);

		bool GetValueWithKey(string key, out string value);
		bool GetValueWithKey(string key, out long value);
		bool GetValueWithKey(string key, out double value);
		bool RemoveKey(string key);
    }
}
