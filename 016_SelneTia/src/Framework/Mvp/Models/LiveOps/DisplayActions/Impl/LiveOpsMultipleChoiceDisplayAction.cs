/*
 * Multiple-choice display action that adds nothing to the image settings it inherits and passes
 * all three straight to its base.
 */
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions.Impl
{
    public class LiveOpsMultipleChoiceDisplayAction : LiveOpsImageDisplayAction, ILiveOpsMultipleChoiceDisplayAction
    {
        public LiveOpsMultipleChoiceDisplayAction(Texture image, bool isShowingFrame, bool isShowingCloseButton) : base(image, isShowingFrame, isShowingCloseButton)
        {
        }
    }
}
