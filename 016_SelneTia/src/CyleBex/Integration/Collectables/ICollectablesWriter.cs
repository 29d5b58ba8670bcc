/*
 * Write side of the collectables store. It extends ICollectablesReader with one Update overload
 * per server response or push type, plus Collect for rewards and DoReset.
 */
namespace SelneTia.CyleBex.Integration.Collectables
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.Collectables.Model;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.DataContracts.Collectables;

    public interface ICollectablesWriter : ICollectablesReader
    {
        /// <summary>
        /// The overload is picked by the argument's compile-time type, so pass the specific
        /// response interface.
        /// </summary>
        void Update(ICollectablesResponse collectablesData);
        void Update(IItemsStatusResponse itemsStatusUpdate);
        void Update(IBoxesResponse boxesUpdate);
        void Update(IAlbumStatusesUpdate albumStatusesUpdate);
        void Update(IEnumerable<IUncollectedReward> rewards);
        void Update(IBoxDeliveryFayePush boxDeliveryPush);
        void Update(IOpenedBoxResponse openBoxUpdate);
        void Update(ITradeResultResponse tradeResultUpdate);
        void Collect(IEnumerable<IReward> rewards);
        void DoReset();
    }
}
