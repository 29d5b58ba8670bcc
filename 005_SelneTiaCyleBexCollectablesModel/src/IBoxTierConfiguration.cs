/*
 * Settings of one box tier: ids, display strings, a live-ops flag and an asset bundle URL. Trade
 * price, qualifying bet and multiplier are nullable Int64 values and may be absent.
 */
using System;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IBoxTierConfiguration
    {
        Int32 Id { get; }
        
        Int32 AssetId { get; }
        
        String PublicName { get; }
        
        Boolean IsLiveOps { get; }
        
        Int64? TradePrice { get; }
        
        Int64? QualifyingBet { get; }
        
        Int64? Multiplier { get; }
        
        String TradeDescription { get; }
        
        String AssetBundleUrl { get; }
        
        
    }
}
