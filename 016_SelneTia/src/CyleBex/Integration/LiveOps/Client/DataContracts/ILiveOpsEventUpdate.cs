/*
 * Pairs a live-ops event with the timestamp of its update.
 */
namespace SelneTia.CyleBex.Integration.LiveOps.Client.DataContracts
{
    using System;

    public interface ILiveOpsEventUpdate
    {
        DateTime Timestamp { get; }
        ILiveOpsEvent LiveOpsEvent { get; }
    }
}
