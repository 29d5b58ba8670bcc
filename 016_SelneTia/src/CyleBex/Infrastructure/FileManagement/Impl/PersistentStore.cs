/*
 * Keeps string, whole-number and real-number values under string keys in three dictionaries, which
 * callers change directly through the properties. The constructor loads them from the file, Commit
 * serialises all three back over it, and Wipe clears both memory and file. Nothing reaches the
 * file until Commit is called.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.FileSystem;

namespace SelneTia.CyleBex.Infrastructure.FileManagement.Impl
{
    /// <summary>
    /// A store kept in one JSON file, {"strings": {}, "numbers": {}, "reals": {}}: read when it is
    /// made, written whole on each Commit.
    /// </summary>
    internal class PersistentStore : IPersistentStore
    {
        private const string StringsKey = "strings";
        private const string NumbersKey = "numbers";
        private const string RealsKey = "reals";

        private readonly IFile _file;
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
        private readonly Dictionary<string, long> _numbers = new Dictionary<string, long>();
        private readonly Dictionary<string, double> _reals = new Dictionary<string, double>();

        public PersistentStore(IFile file)
        {
            _file = file;
            // Loading here means the dictionaries already hold the saved values once the
            // constructor returns.
            Load();
        }

        public IDictionary<string, string> Strings
        {
            get { return _strings; }
        }

        public IDictionary<string, long> Numbers
        {
            get { return _numbers; }
        }

        public IDictionary<string, double> Reals
        {
            get { return _reals; }
        }

        public void Commit()
        {
            var writer = new JSonWriter();
            writer.WriteObjectBegin();
            writer.WriteMember(StringsKey);
            writer.WriteObjectBegin();
            // Each section is written even when it is empty, so a store with no values still
            // produces three empty objects.
            foreach (var pair in _strings)
            {
                writer.WriteMember(pair.Key, pair.Value);
            }
            writer.WriteObjectEnd();
            writer.WriteMember(NumbersKey);
            writer.WriteObjectBegin();
            foreach (var pair in _numbers)
            {
                writer.WriteMember(pair.Key, pair.Value);
            }
            writer.WriteObjectEnd();
            writer.WriteMember(RealsKey);
            writer.WriteObjectBegin();
            foreach (var pair in _reals)
            {
                writer.WriteMember(pair.Key, pair.Value);
            }
            writer.WriteObjectEnd();
            writer.WriteObjectEnd();
            // The whole document replaces the file's contents; there is no partial update.
            _file.Write(writer.ToString());
        }

        /// <summary>
        /// Empties the store and removes its file.
        /// </summary>
        public void Wipe()
        {
            _strings.Clear();
            _numbers.Clear();
            _reals.Clear();
            if (_file.Exists)
            {
                // The file is only removed here; a later Commit writes it again from the now empty
                // dictionaries.
                _file.Delete();
            }
        }

        private void Load()
        {
            // A missing or empty file leaves the three dictionaries empty instead of failing to
            // parse.
            if (!_file.Exists || _file.IsEmpty)
            {
                return;
            }
            var json = new JSonReader(_file.ReadAsString()).ReadAsJSonObject();
            // Sections are optional: a file with only a numbers section loads the numbers and
            // leaves the other two empty.
            if (json.Contains(StringsKey))
            {
                foreach (var item in json[StringsKey].ObjectItems)
                {
                    // A JSON null is kept as a null string rather than dropped, and assigning
                    // through the indexer lets a later duplicate key win.
                    _strings[item.Key] = item.Value.IsNull ? null : item.Value.StringValue;
                }
            }
            if (json.Contains(NumbersKey))
            {
                foreach (var item in json[NumbersKey].ObjectItems)
                {
                    // For example, {"numbers": {"coins": 5}} sets Numbers["coins"] to 5.
                    _numbers[item.Key] = item.Value.Int64Value;
                }
            }
            if (json.Contains(RealsKey))
            {
                foreach (var item in json[RealsKey].ObjectItems)
                {
                    _reals[item.Key] = item.Value.DoubleValue;
                }
            }
        }
    }
}
