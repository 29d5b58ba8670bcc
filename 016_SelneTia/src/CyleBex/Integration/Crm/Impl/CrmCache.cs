/*
 * Persists shown CRM offers and their shown times, keyed by offer id, in one transactional file.
 * The constructor loads the file into a dictionary; every Store or Remove changes the dictionary
 * and then rewrites the whole file from it. Each entry is a JSON object with the raw CRM JSON and
 * the time in ticks, and entries are joined with '|', which SplitEntries splits on only outside
 * JSON strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.CyleBex.Infrastructure.FileSystem;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using Tuple = SelneTia.CyleBex.Core.Types.Tuple;

namespace SelneTia.CyleBex.Integration.Crm.Impl
{
    internal class CrmCache : ICrmCache
    {
        private const string CrmStoreFile = "crm_store";
        private const char Separator = '|';
        private const string CrmKey = "crm";
        private const string ShownTimeKey = "shownTime";
        
        private readonly IFileFactory _fileFactory;
        /// <summary>
        /// Offer id to CRM and shown time; a later entry with the same id replaces an earlier one.
        /// </summary>
        private readonly IDictionary<string, ITuple<ICrm, DateTime>> _crms = new Dictionary<string, ITuple<ICrm, DateTime>>();
        private IFile _file;

        public CrmCache(IFileFactory fileFactory, string root)
        {
            _fileFactory = fileFactory;
            LoadCrmStore(root);
        }

        /// <summary>
        /// A missing or empty file leaves the cache empty; entries that fail to parse are skipped
        /// while the rest still load.
        /// </summary>
        private void LoadCrmStore(string root)
        {
            _crms.Clear();
            _file = _fileFactory.CreateTransactionalFile(root, CrmStoreFile);
            if (!_file.Exists)
            {
                return;
            }
            
            string data = _file.ReadAsString();

            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            
            foreach (string crmStr in SplitEntries(data))
            {
                ITuple<ICrm, DateTime> crm = Deserialise(crmStr);
                if (crm is null)
                {
                    continue;
                }

                _crms[crm.Item1.OfferId] = crm;
            }
        }

        /// <summary>
        /// A CRM without an offer id is ignored; otherwise any entry with that id is replaced and
        /// the file rewritten.
        /// </summary>
        public void Store(ICrm crm, DateTime shownTime)
        {
            if (crm is null || crm.OfferId is null)
            {
                return;
            }
                
            _crms[crm.OfferId] = Tuple.Create(crm, shownTime);
            WriteToFile();
        }

        public bool Exists(string offerId)
        {
            if (offerId is null)
            {
                return false;
            }

            return _crms.ContainsKey(offerId);
        }

        /// <summary>
        /// Throws for an unknown id and for null, unlike Exists; check Exists first.
        /// </summary>
        public ITuple<ICrm, DateTime> Get(string offerId)
        {
            return _crms[offerId];
        }

        private void WriteToFile()
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;
            foreach (ITuple<ICrm, DateTime> tuple in _crms.Values)
            {
                string crmStr = Serialise(tuple.Item1, tuple.Item2);
                
                if (!first)
                {
                    sb.Append(Separator);
                }

                sb.Append(crmStr);
                first = false;
            }
            
            _file.Write(sb.ToString());
        }
        
        /// <summary>
        /// Scans once, tracking whether it is inside a quoted string and whether the last character
        /// was a backslash, so an escaped quote does not end the string. For example
        /// {"a":"x|y"}|{"b":1} splits into {"a":"x|y"} and {"b":1}. The text after the last
        /// separator is always added, so input with no separator gives one entry.
        /// </summary>
        private static List<string> SplitEntries(string data)
        {
            // The separator only joins entries when it appears outside a JSON string.
            List<string> entries = new List<string>();
            int start = 0;
            bool inString = false;
            bool escaped = false;
            for (int i = 0; i < data.Length; i++)
            {
                char c = data[i];
                if (inString)
                {
                    if (escaped)
                    {
                        escaped = false;
                    }
                    else if (c == '\\')
                    {
                        escaped = true;
                    }
                    else if (c == '"')
                    {
                        inString = false;
                    }
                }
                else if (c == '"')
                {
                    inString = true;
                }
                else if (c == Separator)
                {
                    entries.Add(data.Substring(start, i - start));
                    start = i + 1;
                }
            }

            entries.Add(data.Substring(start));
            return entries;
        }

        /// <summary>
        /// The CRM's Json is embedded as a raw member rather than re-encoded as a string.
        /// </summary>
        private string Serialise(ICrm crm, DateTime shownTime)
        {
            JSonWriter writer = new JSonWriter();
            writer.WriteObjectBegin();
            writer.WriteJsonMember(CrmKey, crm.Json);
            writer.WriteMember(ShownTimeKey, shownTime.Ticks);
            writer.WriteObjectEnd();

            return writer.ToString();
        }
        
        /// <summary>
        /// On a parse error the whole file is deleted and null returned so the entry is skipped;
        /// entries that did parse stay in memory and are written out again by the next Store or
        /// Remove.
        /// </summary>
        private ITuple<ICrm, DateTime> Deserialise(string crmStr)
        {
            IJSonObject jsonObj = new JSonReader().ReadAsJSonObject(crmStr);
            
            ICrm crm = Factory<ICrm>.Parse(jsonObj[CrmKey], out ParseException exception);
            if (!(exception is null))
            {
                Log.Warn(this, $"Failed to parse crms stored in cache at {_file.FullPath} with exception: " + exception.Message);
                _file.Delete();
                return null;
            }

            // Only ticks are stored, so the restored DateTime has Unspecified kind.
            DateTime shownDate = new DateTime(jsonObj[ShownTimeKey].Int64Value);
            
            return Tuple.Create(crm, shownDate);
        }

        /// <summary>
        /// The file is rewritten even when no entry had this id.
        /// </summary>
        public void Remove(ICrm crm)
        {
            if (crm is null || crm.OfferId is null)
            {
                return;
            }
                
            _crms.Remove(crm.OfferId);
            WriteToFile();
        }
        
        /// <summary>
        /// A live view of the dictionary values, not a copy; a Store or Remove during enumeration
        /// makes the enumeration throw.
        /// </summary>
        public IEnumerable<ITuple<ICrm, DateTime>> Crms => _crms.Values;
    }
}
