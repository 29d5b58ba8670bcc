/*
 * Groups the box tiers with an Int32-to-Int32 map of unopened boxes.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IBoxes
    {
        IEnumerable<IBoxTierConfiguration> BoxTiers { get; }
        
        IDictionary<Int32, Int32> UnopenedBoxes { get; }
        
        
    }
}
