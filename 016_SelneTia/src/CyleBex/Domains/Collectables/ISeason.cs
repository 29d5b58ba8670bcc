/*
 * Read-only view of a collectables season: its id, asset id, name, lifecycle, completion message
 * and rewards, enumerable as its albums. IsConfigured and Updated report its state, and it is
 * disposable.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    using System;
    using System.Collections.Generic;
    using DataContracts;

    public interface ISeason : IEnumerable<IAlbum>, IDisposable
    {
        event Action Updated;

        bool IsConfigured { get; }
        int Id { get; }
        int AssetId { get; }
        string Name { get; }
        ILifecycle Lifecycle { get; }
        IEnumerable<IAlbum> Albums { get; }
        string CompletionMessage { get; }
        IEnumerable<IReward> Rewards { get; }
    }
}
