/*
 * Puts the native host library behind IGdkNative. GdkNative forwards each call to a
 * GdkNativeAndroid that it creates on first use, and that class binds the host extension's exports
 * through P/Invoke. Its constructor calls an init entry point in each of five native libraries.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace Elrorex.Gdk
{
using Payload;

public class GdkNative : IGdkNative
{
    private IGdkNative _gdk;
    private IGdkNative Gdk
    {
        get {
            if (_gdk == null) {
                _gdk = GetGdkNativeInstance();
            }

            return _gdk;
        }
    }

    /// <summary>
    /// The Android backend is chosen on every platform.
    /// </summary>
    private IGdkNative GetGdkNativeInstance()
    {
        return new GdkNativeAndroid();
    }

    public string UnityHandleCall (string name, string parameters)
    {
        return Gdk.UnityHandleCall (name, parameters);
    }

    public void UnitySetEventCallbackFunction (IntPtr callbackFunction)
    {
        Gdk.UnitySetEventCallbackFunction (callbackFunction);
    }

    public IntPtr UnityGetRenderEventFunc ()
    {
        return Gdk.UnityGetRenderEventFunc ();
    }

    public string GetDeviceType()
    {
        return Gdk.GetDeviceType();
    }
}

public class GdkNativeAndroid : IGdkNative
{
    [DllImport ("log", EntryPoint = "logInit")]
    private static extern void logInit ();

    [DllImport ("z", EntryPoint = "zInit")]
    private static extern void zInit ();

    [DllImport ("GLESv2", EntryPoint = "glesInit")]
    private static extern void glesInit ();

    [DllImport ("crystax", EntryPoint = "crystaxInit")]
    private static extern void crystaxInit ();

    [DllImport ("fmodex", EntryPoint = "fmodInit")]
    private static extern void fmodInit ();

    [DllImport ("AndroidHostExtension", EntryPoint = "unityHandleCall", CharSet = CharSet.Ansi)]
    private static extern IntPtr unityHandleCall (string name, string parameters);

    [DllImport ("AndroidHostExtension", EntryPoint = "unitySetEventCallbackFunction")]
    private static extern void unitySetEventCallbackFunction (IntPtr callbackFunction);

    [DllImport ("AndroidHostExtension", EntryPoint = "GetRenderEventFunc")]
    private static extern IntPtr GetRenderEventFunc ();

    /// <summary>
    /// Each init has its own try, so a failure such as DllNotFoundException or
    /// EntryPointNotFoundException is swallowed and does not skip the later inits. The order is
    /// log, z, GLESv2, crystax, then fmodex.
    /// </summary>
    public GdkNativeAndroid ()
    {
        try { logInit (); } catch (Exception) {}
        try { zInit (); } catch (Exception) {}
        try { glesInit (); } catch (Exception) {}
        try { crystaxInit (); } catch (Exception) {}
        try { fmodInit (); } catch (Exception) {}
    }

    public string UnityHandleCall (string name, string parameters)
    {
        IntPtr intPtr = unityHandleCall (name, parameters);
        // Marshal.PtrToStringAnsi returns null when the native call returns a zero pointer.
        string result = Marshal.PtrToStringAnsi (intPtr);
        return result;
    }

    public void UnitySetEventCallbackFunction (IntPtr callbackFunction)
    {
        unitySetEventCallbackFunction (callbackFunction);
    }

    public IntPtr UnityGetRenderEventFunc ()
    {
        return GetRenderEventFunc ();
    }

    public string GetDeviceType()
    {
        // The longest side in pixels divided by dpi stands in for the diagonal, and the cast
        // truncates it. For example, 1920 px at 480 dpi gives 4, which is a phone. At 320 dpi it
        // gives 6, which is a tablet.
        int screenSize = Math.Max(Screen.width, Screen.height);
        int diagonalInches = (int) (screenSize / Screen.dpi);
        bool isTablet = diagonalInches > 4;
        if (isTablet) {
            return "Android Tablet";
        }

        return "Android Phone";
    }
}

}
