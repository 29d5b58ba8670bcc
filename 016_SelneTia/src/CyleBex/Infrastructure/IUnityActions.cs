/*
 * Exposes the device back-button press as an event.
 */
namespace SelneTia.CyleBex.Infrastructure
{
    using System;

    public interface IUnityActions
    {
        event Action OnBackButtonPressed;
    }
}
