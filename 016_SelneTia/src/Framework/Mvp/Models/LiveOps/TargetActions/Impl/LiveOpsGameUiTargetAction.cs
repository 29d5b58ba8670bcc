/*
 * Target action naming which game UI element to act on, as one CrmUiElementType value.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsGameUiTargetAction : ILiveOpsGameUiTargetAction
    {
        public LiveOpsGameUiTargetAction(CrmUiElementType uiElementType)
        {
            UiElementType = uiElementType;
        }

        public CrmUiElementType UiElementType { get; private set; }
    }
}
