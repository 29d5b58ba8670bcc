/*
 * Image tile delivery that inherits primary and secondary URLs through the multi-download base,
 * and adds popup layout fields with nullable flags and a tile id.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmImageTileDeliveryMethod : ICrmMultiDownloadableDeliveryMethod, ICrmDownloadableDeliveryMethod, ICrmDeliveryMethod
    {
        int PopupTopPosition { get; }

        string PopupSize { get; }

        Nullable<bool> ShowCloseButton { get; }

        Nullable<bool> ShowFrame { get; }

        string TileId { get; }
    }
}
