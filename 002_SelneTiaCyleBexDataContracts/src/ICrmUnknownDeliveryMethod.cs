/*
 * Fallback delivery method that declares its own URL and popup layout fields instead of extending
 * the downloadable base; its close-button and frame flags are nullable.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmUnknownDeliveryMethod : ICrmDeliveryMethod
    {
        string Url { get; }

        int PopupTopPosition { get; }

        string PopupSize { get; }

        Nullable<bool> ShowCloseButton { get; }

        Nullable<bool> ShowFrame { get; }
    }
}
