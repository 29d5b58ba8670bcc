/*
 * Exposes Unity application focus, pause and quit, per-frame Update and LateUpdate, destruction
 * and log messages as plain events.
 */
namespace SelneTia.CyleBex.Infrastructure
{
    using System;

    public interface IUnityLifecycle
    {
        event Action<bool> ApplicationFocused;
        event Action<bool> ApplicationPaused;
        event Action ApplicationQuit;

        event Action OnLateUpdate;
        event Action OnUpdate;

        event Action Destroyed;

        event UnityEngine.Application.LogCallback LogMessageReceived;
    }
}
