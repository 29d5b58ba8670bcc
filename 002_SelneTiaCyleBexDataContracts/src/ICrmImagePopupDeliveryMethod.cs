/*
 * Downloadable image popup with an int top position and size text. Its close-button and frame
 * flags are nullable, so unset differs from false.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmImagePopupDeliveryMethod : ICrmDownloadableDeliveryMethod, ICrmDeliveryMethod
    {
        int PopupTopPosition { get; }
        
        string PopupSize { get; }

        Nullable<bool> ShowCloseButton { get; }

        Nullable<bool> ShowFrame { get; }
    }
}
