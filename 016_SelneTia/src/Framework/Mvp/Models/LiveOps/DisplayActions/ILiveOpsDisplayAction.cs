namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions
{
    /// <summary>
    /// How a live-ops item is shown; the implementing type says which display.
    /// </summary>
    public interface ILiveOpsDisplayAction
    {
    }
}
