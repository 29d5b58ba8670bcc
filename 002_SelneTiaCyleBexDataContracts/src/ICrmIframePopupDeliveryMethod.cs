/*
 * Downloadable delivery shown as an iframe popup, with size text, close-button, border and
 * supported-token settings. Its top position is a float, while the image popup and tile methods
 * use an int.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmIframePopupDeliveryMethod : ICrmDownloadableDeliveryMethod, ICrmDeliveryMethod
    {
        string PopupSize { get; }

        float PopupTopPosition { get; }

        bool ShowCloseButton { get; }

        string SupportedTokens { get; }

        bool IframeBorder { get; }
    }

}
