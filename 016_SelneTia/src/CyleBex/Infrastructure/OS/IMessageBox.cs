/*
 * Shows a one-button dialog and reports the click through ButtonClickEvent.
 */
namespace SelneTia.CyleBex.Infrastructure.OS
{
    using System;

    internal interface IMessageBox
    {
        event Action ButtonClickEvent;
        void ShowDialog(string title, string messsage, string buttonTitle);
    }
}
