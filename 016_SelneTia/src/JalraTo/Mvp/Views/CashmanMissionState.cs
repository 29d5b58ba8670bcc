/*
 * Mission states. UNKNOWN comes first, so it is the zero default value.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
    public enum CashmanMissionState
    {
        UNKNOWN,
        COLLECT,
        COLLECTED,
        COLLECT_OPEN,
        COLLECT_CLOSE,
        LOADED
    }
}
