/*
 * Describes one item by its id, name, description and Int32 public rarity.
 */
using System;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IItemConfiguration
    {
        Int32 Id { get; }
        
        String Name { get; }
        
        String Description { get; }
        
        Int32 PublicRarity { get; }
        
        
    }
}
