using System;

namespace Elrorex.Gdk
{
    /// <summary>
    /// Bridge to the native game engine: named calls with JSON arguments, the event callback and
    /// the render hook.
    /// </summary>
    public interface IGdkNative
    {
        string UnityHandleCall(string name, string parameters);

        void UnitySetEventCallbackFunction(IntPtr callbackFunction);

        IntPtr UnityGetRenderEventFunc();

        string GetDeviceType();
    }
}
