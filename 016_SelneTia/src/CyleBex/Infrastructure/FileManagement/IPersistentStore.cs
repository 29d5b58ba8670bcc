/*
 * Keeps values in three typed dictionaries keyed by string, holding strings, longs and doubles.
 * Commit is the only method, so edits go through the dictionaries and Commit is called after them.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.FileManagement
{
    public interface IPersistentStore
    {
        IDictionary<string, string> Strings { get; }
        IDictionary<string, long> Numbers { get; }
        IDictionary<string, double> Reals { get; }

        void Commit();
    }
}
