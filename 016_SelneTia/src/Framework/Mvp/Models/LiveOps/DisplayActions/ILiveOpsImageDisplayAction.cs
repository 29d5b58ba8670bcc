/*
 * Display action shown as a texture, with flags for drawing a frame and a close button.
 */
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions
{
    public interface ILiveOpsImageDisplayAction : ILiveOpsDisplayAction
    {
        Texture Image { get; }
        bool IsShowingFrame { get; }
        bool IsShowingCloseButton { get; }
    }
}
