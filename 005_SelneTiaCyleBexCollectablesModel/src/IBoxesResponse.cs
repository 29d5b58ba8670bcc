/*
 * Response that pairs an album id with that album's IBoxes.
 */
using System;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IBoxesResponse
    {
        Int32 AlbumId { get; }
        
        IBoxes Boxes { get; }
        
        
    }
}
