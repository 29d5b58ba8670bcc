/*
 * Turns the persistent store into a three-entry dictionary of readable text for event logging,
 * with one entry each for string, integer and real values. Each section joins " > key[k] value[v]"
 * fragments, or holds a placeholder when its collection is empty.
 */
using SelneTia.Framework.Mvp.Models.PersistentStore.Impl;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelneTia.JalraTo.Mvp.Models
{
	public class CashmanPersistentStoreModel : PersistentStoreModel
	{
		protected override string PersistentStoreName => "CashmanPersistentStore";

		protected virtual IDictionary<string, object> DumpToEventLogging()
		{
			Dictionary<string, object> data = new Dictionary<string, object>
			{
				{ "[STRING]", LogStringKeys() },
				{ "[NUMBERS]", LogLongKeys() },
				{ "[REALS]", LogRealsKeys() }
			};

			return data;
		}

		private string LogStringKeys()
		{
			StringBuilder stringValues = new StringBuilder();

			// The count is checked before the filter, so a store whose only string is keyed
			// "ApiToken" yields an empty string, not the placeholder.
			if (PersistentStore.Strings.Count > 0)
			{
				foreach (KeyValuePair<string, string> item in PersistentStore.Strings.Where(arg => arg.Key != "ApiToken"))
				{
					// Example: keys a=1 and b=2 give " > key[a] value[1] > key[b] value[2]".
					stringValues.AppendFormat(" > key[{0}] value[{1}]", item.Key, item.Value);
				}

				return stringValues.ToString();
			}

			return "[STRING KEYS EMPTY]";
		}

		private string LogLongKeys()
		{
			StringBuilder longValues = new StringBuilder();

			if (PersistentStore.Numbers.Count > 0)
			{
				foreach (KeyValuePair<string, long> item in PersistentStore.Numbers)
				{
					longValues.AppendFormat(" > key[{0}] value[{1}]", item.Key, item.Value);
				}

				return longValues.ToString();
			}

			return "[NUMBERS KEYS EMPTY]";
		}

		private string LogRealsKeys()
		{
			StringBuilder realsValues = new StringBuilder();

			if (PersistentStore.Reals.Count > 0)
			{
				foreach (KeyValuePair<string, double> item in PersistentStore.Reals)
				{
					realsValues.AppendFormat(" > key[{0}] value[{1}]", item.Key, item.Value);
				}

				return realsValues.ToString();
			}

			return "[REALS KEYS EMPTY]";
		}
	}
}
