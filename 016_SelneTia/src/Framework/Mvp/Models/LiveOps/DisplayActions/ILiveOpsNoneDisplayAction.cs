namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions
{
    /// <summary>
    /// Nothing is shown.
    /// </summary>
    public interface ILiveOpsNoneDisplayAction : ILiveOpsDisplayAction
    {
    }
}
