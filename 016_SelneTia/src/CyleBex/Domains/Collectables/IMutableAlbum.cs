/*
 * Writable side of an album. Having no access modifier, it is internal to its assembly, while
 * IAlbum stays public. The Update overloads feed the album configuration, box, item, status and
 * trade responses, as well as Faye box-delivery pushes. The added and removed events report
 * structural changes in batches.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Collectables
{
    interface IMutableAlbum : IAlbum, IMutableRewardable
    {
        IDictionary<int, IMutableItem> AllItemsMap { get; }

        IMutableAlbumStatus Status { get; }

        event Action<IEnumerable<IBoxTier>> BoxTiersAdded;
        event Action<IEnumerable<IBoxTier>> BoxTiersRemoved;
        event Action<IEnumerable<ISet>> SetsAdded;
        event Action<IEnumerable<ISet>> SetsRemoved;
        event Action<IEnumerable<IItem>> ItemsAdded;
        event Action<IEnumerable<IItem>> ItemsRemoved;
        event Action<IEnumerable<IReward>> SetCompleted;

        void Update(IAlbumConfiguration albumConfiguration);
        void Update(IOpenedBoxResponse openBoxUpdate);
        void Update(IBoxesResponse boxes);
        void Update(IBoxDeliveryFayePush boxDeliveryPush);
        /// <summary>
        /// This is the only overload that takes a raw id-to-state dictionary. The bool chooses how
        /// that map is applied.
        /// </summary>
        void Update(IDictionary<int, ItemState> itemUpdates, bool isAbsoluteUpdate);
        void Update(IItemsStatusResponse itemsStatusResponse);
        void Update(IUserAlbumStatus albumStatusUpdate);
        void Update(ITradeResultResponse tradeResultUpdate);
    }
}
