/*
 * Alert presenter contracts: a bindable show flag, extended either with a comparable bindable
 * count or with a bindable timer string and its print format.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public interface IAlertPresenter
    {
        BindableProperty<bool> ShowAlert { get; }
    }

    /// <summary>
    /// T must implement IComparable, so counts can be compared, for example against zero.
    /// </summary>
    public interface INumericAlertPresenter<T> : IAlertPresenter where T: System.IComparable
    {
        BindableProperty<T> Count { get; }
    }

    public interface ITimerAlertPresenter : IAlertPresenter
    {
        BindableProperty<string> DisplayTimer { get; }
        string TimerPrintFormat { get; }
    }
}
