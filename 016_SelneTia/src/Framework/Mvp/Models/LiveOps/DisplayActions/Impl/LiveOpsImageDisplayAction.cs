/*
 * Holds fixed settings for showing a LiveOps image: the texture, whether a frame is drawn and
 * whether a close button appears; the form and multiple-choice actions extend it.
 */
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions.Impl
{
    public class LiveOpsImageDisplayAction : ILiveOpsImageDisplayAction
    {
        public LiveOpsImageDisplayAction(Texture image, bool isShowingFrame, bool isShowingCloseButton)
        {
            Image = image;
            IsShowingFrame = isShowingFrame;
            IsShowingCloseButton = isShowingCloseButton;
        }

        public Texture Image { get; private set; }
        public bool IsShowingFrame { get; private set; }
        public bool IsShowingCloseButton { get; private set; }
    }
}
