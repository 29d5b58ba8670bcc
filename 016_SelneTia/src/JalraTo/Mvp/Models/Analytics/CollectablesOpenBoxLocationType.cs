/*
 * Where a box opening started; this value is passed to the box-open analytics calls.
 */
namespace SelneTia.JalraTo.Mvp.Models.Analytics
{
    public enum CollectablesOpenBoxLocationType
    {
        FromSlotNotification,
        FromBoxInventory,
        FromOpenNextButton,
        FromCrm,
        FromPurchase,
        FromTrade
    }
}
