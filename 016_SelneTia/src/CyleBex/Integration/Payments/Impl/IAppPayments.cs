/*
 * Internal contracts for a purchase ledger. ILedger does create, read by id, update and delete on
 * entries, and IEncoder turns ILedgerData to and from a file. ILedgerData holds the entries plus a
 * revision; both data types are JSON-serializable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Integration.Payments.Impl
{
    using SelneTia.CyleBex.DataContracts;

    internal interface ILedger
    {
        void Create(ILedgerEntry entry);
        ILedgerEntry Read(string id);
        void Update(ILedgerEntry entry);
        void Delete(ILedgerEntry entry);

        /// <summary>
        /// Write-only: this interface gives no way to read the value back.
        /// </summary>
        TimeSpan InactivePurchaseLifespan { set; }
    }

    internal interface IEncoder
    {
        ILedgerData Decode(string file);
        void Encode(ILedgerData data, string file);
    }

    internal interface ILedgerData : IJSonSerializable
    {
        IList<ILedgerEntry> Entries { get; }
        long Revision { get; set; }
    }

    internal interface ILedgerEntry : IJSonSerializable
    {
        string ProductId { get; }
        string StoreProductId { get; }
        string TransactionId { get; }
        string OfferId { get; }
        string CatalogId { get; }
        DateTime UpdatedAt { get; }
    }
}
