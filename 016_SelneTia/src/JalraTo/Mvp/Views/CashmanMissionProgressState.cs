/*
 * Mission progress display states. An unset field of this type holds INACTIVE, the zero value, not
 * UNKNOWN.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
    public enum CashmanMissionProgressState
    {
        INACTIVE,
        COMMING_SOON,
        ACTIVE,
        ACTIVE_COLLECT,
        PROGRESS,
        PROGRESS_COLLECT,
        PROGRESS_COLLECTED,
        COMPLETE,
        UNKNOWN
    }
}
