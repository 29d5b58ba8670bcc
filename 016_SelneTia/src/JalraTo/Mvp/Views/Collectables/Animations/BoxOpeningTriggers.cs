/*
 * Box opening animation triggers: ready box, release items and next box.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables.Animations
{
    public enum BoxOpeningTriggers
    {
        ReadyBox,
        ReleaseItems,
        NextBox,
    }
}
