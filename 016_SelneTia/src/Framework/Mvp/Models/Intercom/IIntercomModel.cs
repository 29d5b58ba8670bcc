/*
 * Contract for the Intercom messenger: its enabled state, visibility, debug flag and notification
 * position, plus opening the conversations list or a message composer.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Intercom
{
    public interface IIntercomModel : IModel
    {
        bool IsEnabled { get; }
        bool IsVisible { get; set; }
        bool IsDebug { get; set; }
        IntercomNotificationPosition Position { get; set; }

        void ShowConversationsList();
        void ShowMessageComposer();
    }
}
