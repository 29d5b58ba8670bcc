/*
 * Item result for one album: a map from Int32 ids to ItemState, plus a sequence of uncollected
 * rewards.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IItemsStatusResponse
    {
        Int32 AlbumId { get; }
        
        IDictionary<Int32, ItemState> ItemUpdates { get; }
        
        IEnumerable<IUncollectedReward> Rewards { get; }
        
        
    }
}
