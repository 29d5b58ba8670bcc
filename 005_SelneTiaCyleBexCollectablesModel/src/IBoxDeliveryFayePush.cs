/*
 * Push message naming an album, a tier id and a BoxSource value.
 */
using System;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IBoxDeliveryFayePush
    {
        Int32 AlbumId { get; }
        
        Int32 TierId { get; }
        
        BoxSource BoxSourceType { get; }
        
        
    }
}
