/*
 * Response holding user album statuses as one sequence.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface IUserAlbumStatusesResponse
    {
        IEnumerable<IUserAlbumStatus> Statuses { get; }
        
        
    }
}
