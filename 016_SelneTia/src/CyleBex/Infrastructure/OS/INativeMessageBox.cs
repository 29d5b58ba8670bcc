/*
 * Shows a native one-button message box, reporting the result through either a callback action or
 * a returned promise.
 */
namespace SelneTia.CyleBex.Infrastructure.OS
{
    using System;
    using Core.Promises;

    public interface INativeMessageBox
    {
        void ShowMessageBox(string title, string message, string buttonTitle, Action action);
        IPromise ShowMessageBox(string title, string message, string buttonTitle);
    }
}
