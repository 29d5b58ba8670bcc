/*
 * Error type that carries its own dismiss-button label along with a description and a title, all
 * given as string keys. Two shared instances cover download timeouts in the lobby and in the game
 * loader. Clone copies every field, the label included, into a new instance of this type.
 */
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Models.Message
{
    public class CashmanDownloadError : Error, ICustomDismissButtonLabelError
    {
        public static readonly CashmanDownloadError DownloadTimeoutLobby = new CashmanDownloadError(
            description: "ERROR_DOWNLOAD_TIMEOUT_LOBBY_DESCRIPTION",
            title: "ERROR_DOWNLOAD_TIMEOUT_LOBBY_TITLE",
            buttonText: "ERROR_DOWNLOAD_TIMEOUT_LOBBY_BUTTON_TEXT"
        );

        public static readonly CashmanDownloadError DownloadTimeoutGameLoader = new CashmanDownloadError(
            description: "ERROR_DOWNLOAD_TIMEOUT_GAME_LOADER_DESCRIPTION",
            title: "ERROR_DOWNLOAD_TIMEOUT_GAME_LOADER_TITLE",
            buttonText: "ERROR_DOWNLOAD_TIMEOUT_GAME_LOADER_BUTTON_TEXT"
        );

        public string DismissButtonLabel { get; private set; }


        /// <summary>
        /// Unless given, title and button fall back to the generic keys, and the error is
        /// dismissable with no group and priority 500.
        /// </summary>
        public CashmanDownloadError(string description, string title = "ERROR_GENERIC_TITLE", string buttonText = "ERROR_GENERIC_BUTTON_TEXT", bool isDismissable = true, string group = null, int priority = 500)
            : base(description, title, isDismissable, group, priority)
        {
            DismissButtonLabel = buttonText;
        }

        /// <summary>
        /// Returns a CashmanDownloadError rather than a plain Error, so the dismiss label survives
        /// copying.
        /// </summary>
        public override Error Clone()
        {
            return new CashmanDownloadError(Description, Title, DismissButtonLabel, IsDismissable, Group, Priority);
        }
    }
}
