namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions
{
    /// <summary>
    /// An image popup offering several target actions to choose from.
    /// </summary>
    public interface ILiveOpsMultipleChoiceDisplayAction : ILiveOpsImageDisplayAction
    {
    }
}
