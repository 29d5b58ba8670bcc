/*
 * Read-only box tier description. Trade price, qualifying bet and multiplier are nullable longs,
 * so callers must handle tiers that lack them.
 */
using System;

namespace SelneTia.CyleBex.Domains.Collectables
{
    public interface IBoxTier
    {
        event Action Updated;

        int Id { get; }

        string Name { get; }

        bool IsLiveOps { get; }

        long? TradePrice { get; }

        long? QualifyingBet { get; }

        long? Multiplier { get; }

        string TradeDescription { get; }

        int AssetId { get; }

        string AssetBundleUrl { get; }
        
    }
}
