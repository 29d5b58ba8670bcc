/*
 * Internal writable album status, updated from items, server responses, Faye pushes and raw id
 * maps. GetItemStatusForId hands out a writable item status.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables
{
    interface IMutableAlbumStatus : IAlbumStatus
    {
        void Update(IEnumerable<IItem> allItems);
        void Update(IUserAlbumStatus albumStatus);
        void Update(IBoxesResponse boxes);
        void Update(ITradeResultResponse tradeResultResponse);
        /// <summary>
        /// Written in full to name the Collectables.Model type, because an unqualified name would
        /// bind to a matching type in the enclosing namespace before using directives.
        /// </summary>
        void Update(SelneTia.CyleBex.Collectables.Model.ITradingStatus tradingStatus);
        void Update(IBoxDeliveryFayePush boxDeliveryFayePush);
        void Update(IOpenedBoxResponse openBoxUpdate);
        void Update(IDictionary<int, int> unopenedBoxes, bool isAbsoluteUpdate, IList<int> deliveredBoxTierIds = null);
        void Update(IDictionary<int, ItemState> itemUpdates, bool isAbsoluteUpdate);

        IMutableItemStatus GetItemStatusForId(int itemId);
    }
}
