/*
 * Read-only collectable item with a name, a description, an integer rarity and an ItemState.
 * StatusUpdated signals changes, and holders dispose the item when finished.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables
{

    public interface IItem : IDisposable
    {
        event Action StatusUpdated;

        int Id { get; }

        string Name { get; }

        string Description { get; }

        int Rarity { get; }

        ItemState State { get; }

        bool UserHasItem { get; }

        bool IsShown { get; }
    }
}
