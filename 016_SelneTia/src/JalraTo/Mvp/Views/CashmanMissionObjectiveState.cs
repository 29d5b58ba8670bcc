/*
 * The four display states of a mission objective, from LOCKED to TICKED.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
    public enum CashmanMissionObjectiveState
    {
        LOCKED,
        ACTIVE,
        COLLECT,
        TICKED
    }
}
