/*
 * Describes one set within an album: ids, name, its items, tooltip and completion texts, and the
 * rewards attached to the set.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface ISetConfiguration
    {
        Int32 Id { get; }
        
        Int32 AssetId { get; }
        
        String Name { get; }
        
        IEnumerable<IItemConfiguration> Items { get; }
        
        String TooltipDescription { get; }
        
        String CompletionMessage { get; }
        
        IEnumerable<IReward> Rewards { get; }
        
        
    }
}
