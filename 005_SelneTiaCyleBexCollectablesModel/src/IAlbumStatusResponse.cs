/*
 * Response that exposes user album statuses as a single sequence.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IAlbumStatusResponse
    {
        IEnumerable<IUserAlbumStatus> Statuses { get; }
        
        
    }
}
