/*
 * Result of opening a box for an album and tier: a duplicate balance and item state updates keyed
 * by Int32.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IOpenedBoxResponse
    {
        Int32 AlbumId { get; }
        
        Int32 TierId { get; }
        
        Int64 DuplicateBalance { get; }
        
        IDictionary<Int32, ItemState> ItemUpdates { get; }
        
        
    }
}
