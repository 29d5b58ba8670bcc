/*
 * Target action naming which CRM UI element type it targets.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    public interface ILiveOpsGameUiTargetAction : ILiveOpsTargetAction
    {
        CrmUiElementType UiElementType { get; }
    }
}
