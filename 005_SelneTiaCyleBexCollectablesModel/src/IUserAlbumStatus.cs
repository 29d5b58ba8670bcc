/*
 * Status of one album: a message, a trading status, item states keyed by Int32, and an
 * Int32-to-Int32 map of unopened boxes.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IUserAlbumStatus
    {
        Int32 AlbumId { get; }
        
        String Message { get; }
        
        ITradingStatus TradingStatus { get; }
        
        IDictionary<Int32, ItemState> Items { get; }
        
        IDictionary<Int32, Int32> UnopenedBoxes { get; }
        
        
    }
}
