/*
 * Response combining one season's configuration with a sequence of user album statuses.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface ICollectablesResponse
    {
        ISeasonConfiguration Season { get; }
        
        IEnumerable<IUserAlbumStatus> UserAlbumsStatus { get; }
        
        
    }
}
