/*
 * Read-only per-user album state, made up of the trading status, unopened box counts and item
 * statuses, with change events for subscribers.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Domains.Collectables
{
    public interface IAlbumStatus
    {
        event Action UnopenedBoxesUpdated;

        event Action TradeStatusUpdated;

        event Action ItemStatusesUpdated;

        ITradingStatus TradingStatus { get; }

        IEnumerable<IBoxTierCount> UnopenedBoxes { get; }

        IEnumerable<IItemStatus> Items { get; }
    }
}
