/*
 * Tracks the device's physical orientation by sampling Input.deviceOrientation in an endless
 * coroutine started from the constructor, and exposes the last accepted reading both as a
 * DeviceOrientation and as the matching ScreenOrientation. Only readings in the monitored set are
 * accepted, so readings such as FaceUp leave the previous value in place. Dispose stops the
 * coroutine through the same scheduler group and enumerator it was started with.
 */
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.Framework.Utilities;
using SelneTia.Framework.Utilities.CoroutineScheduler;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Orientation
{
    internal sealed class DeviceOrientationWatchdog : IDeviceOrientationWatchdog
    {
        private HashSet<DeviceOrientation> _monitoredOrientations;
        private YieldInstruction _yieldInstruction;
        private IEnumerator _enumerator;
        
        public DeviceOrientationWatchdog(YieldInstruction yieldInstruction = null) 
            : this(yieldInstruction, CSharpExtensions.GetEnumValues<DeviceOrientation>()) { }
        
        public DeviceOrientationWatchdog(YieldInstruction yieldInstruction = null, IEnumerable<DeviceOrientation> monitoredOrientations = null)
        {
            // Copies the given orientations into a set; null means every DeviceOrientation value
            // is monitored.
            _monitoredOrientations = (monitoredOrientations != null)
                ? new HashSet<DeviceOrientation>(monitoredOrientations)
                : new HashSet<DeviceOrientation>(CSharpExtensions.GetEnumValues<DeviceOrientation>());

            _yieldInstruction = yieldInstruction ?? new WaitForEndOfFrame();
            // The enumerator is kept so StopWatchdog can stop this exact coroutine.
            _enumerator = MonitorDevice();
            
            // Seeds CurrentOrientation from the screen before the first sample arrives.
            InitializeOrientation();
            StartWatchdog();
        }

        public DeviceOrientation CurrentOrientation { get; private set; }

        public ScreenOrientation InferredScreenOrientation
        {
            get
            {
                // Maps the four upright device orientations one to one; anything else, including
                // the default value held before any monitored reading, gives Unknown.
                switch (CurrentOrientation)
                {
                    case DeviceOrientation.Portrait:
                        return ScreenOrientation.Portrait;
                        
                    case DeviceOrientation.PortraitUpsideDown:
                        return ScreenOrientation.PortraitUpsideDown;
                        
                    case DeviceOrientation.LandscapeLeft:
                        return ScreenOrientation.LandscapeLeft;
                        
                    case DeviceOrientation.LandscapeRight:
                        return ScreenOrientation.LandscapeRight;
                    
                    default:
                        return ScreenOrientation.Unknown;
                }
            }
        }

        private void InitializeOrientation()
        {
            // Casts by underlying enum value, and the result is kept only if it is a monitored
            // orientation.
            var orientation = (DeviceOrientation)Screen.orientation;
            TryAndCacheOrientation(orientation);
        }
        
        private void SampleDeviceOrientation()
        {
            var orientation = Input.deviceOrientation;            
            TryAndCacheOrientation(orientation);
        }
        
        private void TryAndCacheOrientation(DeviceOrientation orientation)
        {
            if (_monitoredOrientations.Contains(orientation))
                CurrentOrientation = orientation;
        }

        private void StartWatchdog()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(_enumerator, CoroutineScheduler.CoroutineGroupType.ProtectedGroup);
        }
        
        private void StopWatchdog()
        {
            SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(_enumerator, CoroutineScheduler.CoroutineGroupType.ProtectedGroup);
        }

        private IEnumerator MonitorDevice()
        {
            // Samples once per yield, so with WaitForEndOfFrame the value is refreshed every
            // frame.
            while (true)
            {
                SampleDeviceOrientation();
                yield return _yieldInstruction;
            }
        }

        public void Dispose()
        {
            StopWatchdog();

            _enumerator = null;
            _yieldInstruction = null;
            _monitoredOrientations = null;
        }
    }
}
