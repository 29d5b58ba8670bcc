/*
 * Piggy bank progress display states. Locked is the zero default.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
    public enum PiggyBankProgressState
    {
        Locked,
        Progress,
        State1,
        State2,
        State3,
        State4
    }
}
