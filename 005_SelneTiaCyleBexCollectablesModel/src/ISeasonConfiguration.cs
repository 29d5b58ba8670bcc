/*
 * Top of the configuration tree of season, album, set and item. It holds the season's ids, name,
 * start and end timestamps, its albums, a completion message and rewards.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface ISeasonConfiguration
    {
        Int32 Id { get; }
        
        Int32 AssetId { get; }
        
        String Name { get; }
        
        DateTime StartTs { get; }
        
        DateTime EndTs { get; }
        
        IEnumerable<IAlbumConfiguration> Albums { get; }
        
        String CompletionMessage { get; }
        
        IEnumerable<IReward> Rewards { get; }
        
        
    }
}
