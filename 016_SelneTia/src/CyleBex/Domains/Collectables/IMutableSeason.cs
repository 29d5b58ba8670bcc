/*
 * Writable side of a season, internal to the assembly: it adds to ISeason the add and remove
 * notifications for albums, sets, items and box tiers, an album-or-set completion event carrying
 * its rewards, and an Update that takes a season configuration model.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    using System;
    using System.Collections.Generic;

    internal interface IMutableSeason : ISeason
    {
        event Action<IEnumerable<IAlbum>> AlbumsAdded;
        event Action<IEnumerable<IAlbum>> AlbumsRemoved;

        event Action<IEnumerable<ISet>> SetsAdded;
        event Action<IEnumerable<ISet>> SetsRemoved;
        
        event Action<IEnumerable<IItem>> ItemsAdded;
        event Action<IEnumerable<IItem>> ItemsRemoved;
        
        event Action<IEnumerable<DataContracts.IReward>> AlbumOrSetCompleted;

        event Action<IEnumerable<IBoxTier>> BoxTiersAdded;
        event Action<IEnumerable<IBoxTier>> BoxTiersRemoved;

        void Update(SelneTia.CyleBex.Collectables.Model.ISeasonConfiguration seasonConfiguration);
    }
}
