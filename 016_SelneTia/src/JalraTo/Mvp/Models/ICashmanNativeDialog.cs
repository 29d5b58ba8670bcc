/*
 * Native dialogs with bool callbacks. The show methods return an int id that DissmissDialog takes,
 * while OnSubmit and OnCancel take the id as a string, and SetLabel sets the button texts.
 */
namespace SelneTia.JalraTo.Mvp.Models
{
    using System;
    using SelneTia.Framework.Mvp;

    public interface ICashmanNativeDialog : IModel
    {
        int ShowSelectDialog(string msg, Action<bool> callback);

        int ShowSelectDialog(string title, string msg, Action<bool> callback);

        int ShowSubmitDialog(string msg, Action<bool> callback);

        int ShowSubmitDialog(string title, string msg, Action<bool> callback);

        void DissmissDialog(int id);

        void SetLabel(string decide, string cancel, string close);

        void OnSubmit(string idStr);

        void OnCancel(string idStr);
    }
}
