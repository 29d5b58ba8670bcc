/*
 * Data contract carrying a batch of per-user album statuses as an enumerable.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.DataContracts.Collectables
{
    public interface IAlbumStatusesUpdate
    {
        IEnumerable<IUserAlbumStatus> Statuses { get; }
    }
}
