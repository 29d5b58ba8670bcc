/*
 * Read-only state of one item by id, raising Updated when it changes.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables
{

    public interface IItemStatus
    {
        event Action Updated;

        int Id { get; }

        ItemState State { get; }
    }
}
