/*
 * Keeps a local record of purchase entries in a JSON file and writes a backup copy around every
 * save, so that an interrupted save can be rolled back. The contents load lazily on first access.
 * If a backup file is still present at load time, it means the last save did not finish, and the
 * backup replaces the main file. Entries whose last update is older than the inactivity lifespan
 * are pruned when the file is loaded. Create, Update and Delete each change the in-memory list and
 * then call Commit, which follows the backup, write, delete-backup order and falls back to Revert
 * or Reset on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.FileManagement;

namespace SelneTia.CyleBex.Integration.Payments.Impl
{
    class Ledger : ILedger, IEncoder
    {
        /// <summary>
        /// Removed when a commit leaves no entries.
        /// </summary>
        readonly string _ledgerFile;              // main Ledger file
        /// <summary>
        /// Exists only while a commit is in progress, so finding it at load time means the last
        /// commit did not finish.
        /// </summary>
        readonly string _backupFile;              // used to backup ledger file  
        readonly IEncoder _encoder;               // used to encode and decode contents of ledger
        readonly IFileManager _fileManager;       // used to read and write the ledger and backup files.
        /// <summary>
        /// Read through RemoveStaleEntries only when the file is loaded, so changing it affects the
        /// next load and not entries already in memory.
        /// </summary>
        TimeSpan _inactivePurchaseLifespan;       // time elapsed between the last checkpoint and the transaction updated date 
                                                  // that determine if transaction is eligible for removal from the ledger during next initialization. 
        ILedgerData _ledgerData;                  // underlying data in the ledger

        internal ILedgerData Contents 
        {
            get
            {
                // The first access triggers the load, which may revert from the backup, prune
                // stale entries and rewrite the file; later accesses reuse the cached data until
                // Revert or Reset replaces it.
                _ledgerData = _ledgerData ?? LoadLedger();
                return _ledgerData;
            }
        }

        public TimeSpan InactivePurchaseLifespan { set { _inactivePurchaseLifespan = value; } }

        public Ledger(IFileManager fileManager, string filename, TimeSpan inactivePurchaseLifespan)
            : this(fileManager, filename, null, inactivePurchaseLifespan)
        {
        }

        internal Ledger(IFileManager fileManager, string filename, IEncoder encoder, TimeSpan inactivePurchaseLifespan)
        {
            // When no encoder is supplied, the ledger decodes and encodes with its own JSON
            // methods through the IEncoder interface.
            _encoder = encoder ?? this; // set encoder pipe to internal encode/decoder, otherwise set to external
            _fileManager = fileManager;
            _inactivePurchaseLifespan = inactivePurchaseLifespan;
            _ledgerFile = filename;
            _backupFile = filename + ".bak";
        }

        /// <summary>
        /// isReverting is true only when called from Revert, which has just copied the backup over
        /// the main file; skipping the backup check there keeps Revert and LoadLedger from calling
        /// each other endlessly.
        /// </summary>
        ILedgerData LoadLedger(bool isReverting = false)
        {
            // restore from backup if it exists
            if (!isReverting && _fileManager.Exists(_backupFile))
            {
                Log.Info(this, "Backup ledger exists - reverting...");
                // Revert sets _ledgerData itself, either to the reloaded backup or to an empty
                // ledger, so that field is what gets returned.
                Revert();
                return _ledgerData;
            }

            ILedgerData ledgerData = new LedgerData();

            // always use empty ledger when no ledger file exists
            if (!_fileManager.Exists(_ledgerFile))
            {
                // Nothing is written here; the file is created by the first Commit.
                return ledgerData;
            }

            try
            {
                // decode the local ledger file
                ledgerData = _encoder.Decode(_ledgerFile);

                // remove stale entries due to game being in active for _inactivePurchaseLifespan time
                if (RemoveStaleEntries(ledgerData))
                {
                    // encode the ledger
                    Encode(ledgerData, _ledgerFile);
                }
            }
            catch (Exception ex)
            {
                // never want to crash while loading this
                Log.Warn(this, "Unable to load ledger. Dropping ledger {0}", ex);
                // If Decode throws, the empty ledger created above is returned. If only the
                // rewrite after pruning throws, the pruned decoded data is still returned, but its
                // file has been deleted.
                _fileManager.Delete(_ledgerFile);
            }

            return ledgerData;
        }

        bool RemoveStaleEntries(ILedgerData ledgerData)
        {
            DateTime now = DateTime.UtcNow;
            // Example: with a 30-day lifespan, an entry updated 31 days ago falls before the
            // cutoff and is removed, while one updated 29 days ago is kept.
            DateTime inactivityCutOffDate = now.Subtract(_inactivePurchaseLifespan);
            ILedgerEntry[] removeThese =
                ledgerData.Entries.Where(arg => arg.UpdatedAt < inactivityCutOffDate).ToArray();

            foreach (ILedgerEntry entry in removeThese)
            {
                ledgerData.Entries.Remove(entry);
            }

            // A true result makes LoadLedger rewrite the file, so an unchanged ledger is not
            // written again.
            return removeThese.Length > 0;
        }

        /// <summary>
        /// Only entries that carry a transaction id are deduplicated; entries without one are
        /// always appended and committed.
        /// </summary>
        public void Create(ILedgerEntry entry)
        {
            // check for duplicate transactions
            if (entry.TransactionId != null &&
                Contents.Entries.FirstOrDefault(arg => arg.TransactionId == entry.TransactionId) != null)
            {
                return;
            }

            // add the entry
            Contents.Entries.Add(entry);

            // save ledger
            Commit();
        }

        /// <summary>
        /// An unmatched entry is silently ignored, and nothing is added. The merged entry replaces
        /// the old one at the end of the list.
        /// </summary>
        public void Update(ILedgerEntry entry)
        {
            ILedgerEntry existing;
            if (!TryFindEntry(entry, out existing))
            {
                return;
            }

            // merge with any pre-existing purchase data.
            ILedgerEntry merged = Merge(existing, entry);

            // update content
            Contents.Entries.Remove(existing);
            Contents.Entries.Add(merged);

            // save ledger
            Commit();
        }

        /// <summary>
        /// Non-null fields of the second entry win. UpdatedAt is not copied, so the merged entry
        /// gets the current time from the LedgerEntry constructor, which restarts its inactivity
        /// clock.
        /// </summary>
        static ILedgerEntry Merge(ILedgerEntry first, ILedgerEntry second)
        {
            return new LedgerEntry
            {
                ProductId = second.ProductId ?? first.ProductId,
                StoreProductId = second.StoreProductId ?? first.StoreProductId,
                TransactionId = second.TransactionId ?? first.TransactionId,
                CatalogId = second.CatalogId ?? first.CatalogId,
                OfferId = second.OfferId ?? first.OfferId,
            };
        }

        /// <summary>
        /// TryFindEntry reads Contents first, so _ledgerData is already loaded when it is used
        /// below.
        /// </summary>
        public void Delete(ILedgerEntry entry)
        {
            ILedgerEntry existing;
            if (!TryFindEntry(entry, out existing))
            {
                Log.Debug(this, "Delete: Cannot find ledger entry with transactionId={0} productId={1}", entry.TransactionId, entry.ProductId);
                return;
            }

            // update content
            _ledgerData.Entries.Remove(existing);

            // save the ledger
            Commit();
        }

        /// <summary>
        /// A query with a transaction id matches only an entry with that same non-null id. If none
        /// matches, or the query has no transaction id, the search falls back to the first entry
        /// that has no transaction id and the same product id.
        /// </summary>
        bool TryFindEntry(ILedgerEntry query, out ILedgerEntry existing)
        {
            existing =
                Contents.Entries.FirstOrDefault(arg => arg.TransactionId == query.TransactionId && arg.TransactionId != null) ??
                Contents.Entries.FirstOrDefault(arg => arg.TransactionId == null && arg.ProductId == query.ProductId);

            return existing != null;
        }

        /// <summary>
        /// Entries with a null field match a null id at that stage; for example, Read(null) returns
        /// the first entry that has no transaction id.
        /// </summary>
        public ILedgerEntry Read(string id)
        { 
            // locate the first entry that can be identified via transaction id, product id, or store product id. Must be in that order.
            return Contents.Entries.FirstOrDefault(arg => arg.TransactionId == id) ??
                Contents.Entries.FirstOrDefault(arg => arg.ProductId == id) ??
                Contents.Entries.FirstOrDefault(arg => arg.StoreProductId == id);
        }

        /// <summary>
        /// The save is ordered so that a valid copy exists on disk at every point. The old file is
        /// copied to the backup, the new contents are written over the main file, and only then is
        /// the backup removed. A failure at any step leaves the backup in place for Revert.
        /// </summary>
        void Commit()
        {
            try
            {
                // create new ledger if needed
                if (!_fileManager.Exists(_ledgerFile))
                {
                    // Creates an empty main file so the Copy below has a source. An empty backup
                    // decodes to an empty ledger.
                    _fileManager.Write(_ledgerFile).Close();
                }

                // backup the ledger
                _fileManager.Copy(_ledgerFile, _backupFile, true, true);

                // update revision number
                Contents.Revision += 1;

                // write the ledger
                _encoder.Encode(Contents, _ledgerFile);

                // delete the backup
                _fileManager.Delete(_backupFile);

                // The empty-ledger deletion runs after the backup is gone, so the next load finds
                // no files and starts empty.
                if (Contents.Entries.Count == 0)
                {
                    // no entries? delete the ledger
                    _fileManager.Delete(_ledgerFile);
                }
            }
            catch (Exception ex)
            {
                // never want to crash while writing the ledger
                Log.Warn(this, "Unable to commit ledger. Attempting to revert: {0}", ex);
                // Revert reloads the data from the backup, so the in-memory change and the
                // revision increment made by this commit are discarded.
                Revert();
            }
        }

        /// <summary>
        /// Copies the backup over the main file, reloads it without the backup check, and then
        /// removes the backup. A missing backup or any exception clears both files and the
        /// in-memory data.
        /// </summary>
        void Revert()
        {
            try
            {
                if (_fileManager.Exists(_backupFile))
                {
                    _fileManager.Copy(_backupFile, _ledgerFile, true, true);
                    _ledgerData = LoadLedger(true);
                    _fileManager.Delete(_backupFile);
                }
                else
                {
                    // failed to restore backup? delete the ledger...
                    Reset();
                }
            }
            catch (Exception ex)
            {
                Log.Warn(this, "Unable to revert ledger. Dropping ledger and backup {0}", ex);
                Reset();
            }
        }

        /// <summary>
        /// Each delete is tried separately, so failing to remove one file does not stop the other
        /// from being removed. The in-memory ledger is always left empty.
        /// </summary>
        void Reset()
        {
            try
            {
                _fileManager.Delete(_ledgerFile);
            }
            catch (Exception ex)
            {
                // never want to crash while cleaning up the ledger
                Log.Warn(this, "Unable to delete Ledger file: {0}", ex);
            }

            try
            {
                _fileManager.Delete(_backupFile);
            }
            catch (Exception ex)
            {
                // never want to crash while cleaning up the backup
                Log.Warn(this, "Unable to delete Backup file: {0}", ex);
            }

            // Replacing the cached data here keeps Contents from reloading from disk on its next
            // access.
            _ledgerData = new LedgerData();
        }

        // IEncoder

        public ILedgerData Decode(string file)
        {
            // A zero-length file, such as one created by Commit before its first write, decodes to
            // an empty ledger at revision 0.
            ILedgerData result = new LedgerData();
            byte[] content = _fileManager.Read(file);
            if (content.Length > 0)
            {
                JSonReader reader = new JSonReader();
                IJSonObject obj = reader.ReadAsJSonObject(Encoding.UTF8.GetString(content));
                result.Read(obj);
            }

            return result;
        }

        public void Encode(ILedgerData data, string file)
        {
            // The enclosing JSON object is opened and closed here. LedgerData.Write only emits its
            // members into it.
            JSonWriter writer = new JSonWriter();
            writer.WriteObjectBegin();
            writer.Write(data);
            writer.WriteObjectEnd();

            _fileManager.Write(file, Encoding.UTF8.GetBytes(writer.ToString()));
        }
    }

    class LedgerData : ILedgerData
    {
        const string EntriesKey = "entries";
        const string RevisionKey = "revision";

        public IList<ILedgerEntry> Entries { get; private set; }
        public long Revision { get; set; }

        public LedgerData()
        {
            Entries = new List<ILedgerEntry>();
            Revision = 0;
        }

        internal LedgerData(IList<ILedgerEntry> entries)
        {
            Entries = entries;
            Revision = 0;
        }

        /// <summary>
        /// Entries are appended to the existing list rather than replacing it, so this is meant to
        /// be called on a fresh instance.
        /// </summary>
        public void Read(IJSonObject input)
        {
            foreach (IJSonObject entryJSonObj in input[EntriesKey].ArrayItems)
            {
                var entry = new LedgerEntry();
                entry.Read(entryJSonObj);
                Entries.Add(entry);
            }

            Revision = input[RevisionKey].Int64Value;
        }

        public void Write(IJSonWriter output)
        {
            output.WriteMember(EntriesKey);
            output.WriteArrayBegin();

            foreach (ILedgerEntry entry in Entries)
            {
                entry.Write(output);
            }

            output.WriteArrayEnd();
            // Written after the entries array, as a member of the object that Encode opens.
            output.WriteMember(RevisionKey, Revision);
        }
    }


    class LedgerEntry : ILedgerEntry
    {
        const string ProductIdKey = "product_id";
        const string StoreProductIdKey = "store_product_id";
        const string TransactionIdKey = "transaction_id";
        const string OfferIdKey = "offer_id";
        const string CatalogIdKey = "catalog_id";
        const string UpdatedAtKey = "updated_at";

        public String ProductId { get; set; }
        public String StoreProductId { get; set; }
        public String TransactionId { get; set; }
        public String OfferId { get; set; }
        public String CatalogId { get; set; }
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// The current UTC time is also kept for any stored entry that lacks updated_at, so such
        /// entries count as freshly updated when loaded.
        /// </summary>
        public LedgerEntry()
        {
            UpdatedAt = DateTime.UtcNow;
        }

        public void Read(IJSonObject input)
        {
            // These three keys are read unconditionally, unlike the optional keys below.
            ProductId = input[ProductIdKey].StringValue;
            StoreProductId = input[StoreProductIdKey].StringValue;
            TransactionId = input[TransactionIdKey].StringValue;

            if (input.Contains(OfferIdKey) && !input[OfferIdKey].IsNull)
                OfferId = input[OfferIdKey].StringValue;

            if (input.Contains(CatalogIdKey) && !input[CatalogIdKey].IsNull)
                CatalogId = input[CatalogIdKey].StringValue;

            if (input.Contains(UpdatedAtKey) && !input[UpdatedAtKey].IsNull)
                UpdatedAt = new DateTime(input[UpdatedAtKey].Int64Value);
        }

        public void Write(IJSonWriter output)
        {
            output.WriteObjectBegin();
            {
                output.WriteMember(ProductIdKey, ProductId);
                output.WriteMember(StoreProductIdKey, StoreProductId);
                output.WriteMember(TransactionIdKey, TransactionId);
                output.WriteMember(OfferIdKey, OfferId);
                output.WriteMember(CatalogIdKey, CatalogId);
                output.WriteMember(UpdatedAtKey, UpdatedAt.Ticks);
            }
            output.WriteObjectEnd();
        }
    }
}
