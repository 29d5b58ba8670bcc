namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    /// <summary>
    /// Opens the shop.
    /// </summary>
    public interface ILiveOpsShopTargetAction : ILiveOpsTargetAction
    {
    }
}
