using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Orientation
{
    /// <summary>
    /// Observable device orientation values + inferred screen orientation
    /// </summary>
    interface IDeviceOrientationWatchdog : IDisposable
    {
        /// <summary>
        /// The raw device orientation as read.
        /// </summary>
        DeviceOrientation CurrentOrientation { get; }
        /// <summary>
        /// The screen orientation inferred from the device orientation.
        /// </summary>
        ScreenOrientation InferredScreenOrientation { get; }
    }
}
