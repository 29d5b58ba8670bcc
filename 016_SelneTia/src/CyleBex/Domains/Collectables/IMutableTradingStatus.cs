/*
 * Internal writable trading status that can be refreshed from a trading-status model or from the
 * response to opening a box.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    using CollectablesModel = SelneTia.CyleBex.Collectables.Model;

    internal interface IMutableTradingStatus : ITradingStatus
    {
        void Update(CollectablesModel.ITradingStatus data);
        void Update(CollectablesModel.IOpenedBoxResponse openedBoxResponse);
    }
}
