/*
 * Describes one album without setters: its ids, name and timestamps, the sets and box tiers it
 * holds, a completion message and its rewards.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IAlbumConfiguration
    {
        Int32 Id { get; }
        Int32 AssetId { get; }
        
        String Name { get; }
        
        DateTime StartTs { get; }
        
        DateTime CollectionEndTs { get; }
        
        /// <summary>
        /// TradeEndTs is the only nullable timestamp here, so it may be absent.
        /// </summary>
        DateTime? TradeEndTs { get; }
        
        DateTime EndTs { get; }
        
        IEnumerable<ISetConfiguration> Sets { get; }
        
        IEnumerable<IBoxTierConfiguration> BoxTiers { get; }
        
        String CompletionMessage { get; }
        
        IEnumerable<IReward> Rewards { get; }
        
        
    }
}
