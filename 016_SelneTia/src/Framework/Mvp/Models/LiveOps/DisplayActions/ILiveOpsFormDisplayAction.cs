/*
 * Image display action carrying a form: its field type, both as an enum and as a string, and a
 * text-field height ratio.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions
{
    public interface ILiveOpsFormDisplayAction : ILiveOpsImageDisplayAction
    {
        int TextFieldHeightRatio { get; }
        
        FormType FormType { get; }
        string FormTypeString { get; }
    }
}
