/*
 * Values reported by ILiveOpsItem.State; Unknown is the zero default.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps
{
    public enum LiveOpsItemState
    {
        Unknown,
        Shown,
        Clicked,
        Closed
    }
}
