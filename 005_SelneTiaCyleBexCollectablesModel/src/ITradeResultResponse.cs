/*
 * Trade result for one album: the player, the uncollected rewards it produced, and a trading
 * status.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface ITradeResultResponse
    {
        Int32 AlbumId { get; }
        
        IPlayer User { get; }
        
        IEnumerable<IUncollectedReward> Rewarded { get; }
        
        ITradingStatus TradingStatus { get; }
        
        
    }
}
