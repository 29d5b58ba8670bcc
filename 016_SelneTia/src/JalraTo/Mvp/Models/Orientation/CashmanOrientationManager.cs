/*
 * Switches the screen between the portrait and landscape families and then lets it rotate freely
 * within the chosen family, running each change as a coroutine on Unity's Screen settings. A
 * single _operationInProgress flag makes ChangeOrientation and the unlock and restore routines
 * wait for one another. _currentOrientation records the orientation forced now and
 * _lastOrientation the one to return to. A device-orientation watchdog supplies the physical
 * orientation used when restoring after an unlocked period.
 */
using System;
using System.Collections;
using UnityEngine;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities.CoroutineScheduler;

namespace SelneTia.JalraTo.Mvp.Models.Orientation
{
    public class CashmanOrientationManager : IDisposable
    {
        #region Fields

        private ScreenOrientation _currentOrientation;
        private ScreenOrientation _lastOrientation;
        /// <summary>
        /// True while a routine is changing orientation; the others wait on it before touching
        /// Screen.
        /// </summary>
        private bool _operationInProgress;
        private IDeviceOrientationWatchdog _deviceOrientationWatchdog;

        /// <summary>
        /// Only these physical readings are accepted by the watchdog; any other reading leaves its
        /// previous value in place.
        /// </summary>
        private static readonly DeviceOrientation[] SupportedDeviceOrientations = {
            DeviceOrientation.Portrait,
            DeviceOrientation.LandscapeRight,
        };

        #endregion

        #region Constructors

        public CashmanOrientationManager()
        {
            _deviceOrientationWatchdog = new DeviceOrientationWatchdog(new WaitForEndOfFrame(), 
                SupportedDeviceOrientations);
        }
        #endregion

        #region Properties

        public bool IsCurrentlyPortrait {
            // Uses the cached orientation, not a fresh read of Screen.orientation; before
            // InitializeOrientations runs, the field holds its default value, which is neither
            // portrait value and so reads as landscape.
            get { return IsPortait(CurrentOrientation); }
        }

        private ScreenOrientation CurrentOrientation {
            get { return _currentOrientation; }
            set { _currentOrientation = value; }
        }

        #endregion

        #region Private interface
        public void InitializeOrientations ()
        {
            CurrentOrientation = Screen.orientation;
            _lastOrientation = CurrentOrientation;
        }
        
        /// <summary>
        /// Prefers the saved orientation when it is in the requested family but the screen is not:
        /// a Portrait request with PortraitUpsideDown saved and the screen in LandscapeLeft returns
        /// PortraitUpsideDown.
        /// </summary>
        private ScreenOrientation GetLastSavedOrientationIfCompatible(ScreenOrientation newOrientation)
        {
            if (HasSameOrientation(newOrientation, _lastOrientation) && 
                !HasSameOrientation(newOrientation, Screen.orientation))
            {
                return _lastOrientation;
            }

            return newOrientation;
        }
        
        private bool IsPortait(ScreenOrientation orientation)
        {
            var isPortrait = orientation == ScreenOrientation.Portrait ||
                             orientation == ScreenOrientation.PortraitUpsideDown;

            return isPortrait;
        }
        
        private bool IsLandscape(ScreenOrientation orientation)
        {
            var isLandscape = !IsPortait(orientation);
            return isLandscape;
        }
        
        /// <summary>
        /// Compares only portrait versus landscape, so Portrait matches PortraitUpsideDown, and any
        /// non-portrait value, such as AutoRotation, matches LandscapeLeft.
        /// </summary>
        private bool HasSameOrientation(ScreenOrientation orientationA, ScreenOrientation orientationB)
        {
            var isSameOrientation = IsPortait(orientationA) == IsPortait(orientationB);
            return isSameOrientation;
        }

        /// <summary>
        /// Unsupported requests and requests already in the current family run the callback at once
        /// without touching Screen; the family check comes after the wait, so it sees the
        /// orientation left by the previous operation.
        /// </summary>
        public virtual IEnumerator ChangeOrientation(ScreenOrientation newOrientation, Action callback, bool saveLastOrientation = true)
        {
            if (!IsSupportedOrientation(newOrientation))
            {
                callback.Call();
                yield break;
            }
            
            if (_operationInProgress)
                yield return new WaitUntil(() => !_operationInProgress);

            if (HasSameOrientation(newOrientation, CurrentOrientation))
            {
                callback.Call();
                yield break;
            }
            
            _operationInProgress = true;

            newOrientation = GetLastSavedOrientationIfCompatible(newOrientation);
            var isPortrait = IsPortait(newOrientation);

            UnlockOrientation(isPortrait);

            // Saves the orientation being left, so a later restore can return to it.
            if (saveLastOrientation)
                _lastOrientation = CurrentOrientation;

            CurrentOrientation = newOrientation;
            yield return new WaitForEndOfFrame();

            Screen.orientation = CurrentOrientation;			
            // The assignment is repeated only when reading Screen.orientation back does not give
            // the requested value.
            if (Screen.orientation != CurrentOrientation)
            {
                Screen.orientation = CurrentOrientation;
            }
            // The callback runs once the orientation is forced, before autorotation within the
            // family is re-enabled.
            callback.Call();

            // Leaves the screen free to rotate, but only between the two orientations of the
            // chosen family.
            SetAutoRotation(isPortrait);

            _operationInProgress = false;
        }

        private bool IsDeviceOrientationPortrait()
        {
            return IsPortait(_deviceOrientationWatchdog.InferredScreenOrientation);
        }

        private void RemoveAutoRotation()
        {
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }

        private void SetAutoRotation(bool isPortrait)
        {
            UnlockOrientation(isPortrait);
            Screen.orientation = ScreenOrientation.AutoRotation;
        }

        private void UnlockOrientation(bool isPortrait)
        {
            Screen.autorotateToLandscapeLeft = !isPortrait;
            Screen.autorotateToLandscapeRight = !isPortrait;
            Screen.autorotateToPortrait = isPortrait;
            Screen.autorotateToPortraitUpsideDown = isPortrait;
        }

        /// <summary>
        /// Any other value, LandscapeRight for example, makes ChangeOrientation just run the
        /// callback.
        /// </summary>
        protected virtual bool IsSupportedOrientation(ScreenOrientation value)
        {
            return value == ScreenOrientation.LandscapeLeft ||
                   value == ScreenOrientation.Portrait;
        }
        #endregion

        #region public/lobby orientation management

        /// <summary>
        /// The promise is dispatched when the coroutine ends, after its one-second settling wait.
        /// </summary>
        public IPromise UnlockAllOrientations()
        {
            var promise = new Promise();
            CoroutineScheduler.Instance.RunCoroutine(UnlockAllOrientationsRoutine(),
                groupName: CoroutineScheduler.CoroutineGroupType.AppGroup, onEndCallback: promise.Dispatch);
            return promise;
        }

        public IPromise RestoreLockedOrientation()
        {
            var promise = new Promise();
            CoroutineScheduler.Instance.RunCoroutine(RestoreLockedOrientationRoutine(),
                groupName: CoroutineScheduler.CoroutineGroupType.AppGroup, onEndCallback: promise.Dispatch);
            return promise;
        }
        
        private IEnumerator UnlockAllOrientationsRoutine()
        {
            yield return new WaitUntil(() => !_operationInProgress);
            _operationInProgress = true;

            // Saves the locked orientation for RestoreLockedOrientation; _currentOrientation is
            // not updated while rotation is unlocked.
            _lastOrientation = _currentOrientation;

            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;

            Screen.orientation = ScreenOrientation.AutoRotation;
            // wait for a bit to give the game time to rotate
            yield return new WaitForSeconds(1);
            _operationInProgress = false;
        }

        private IEnumerator RestoreLockedOrientationRoutine()
        {
            yield return new WaitUntil(() => !_operationInProgress);
            _operationInProgress = true;

            yield return new WaitForEndOfFrame(); // DeviceOrientationWatchdog doesn't update immediately.
            var inferredOrientation = InferScreenOrientationFromDeviceOrientation();
            var inferredOrientationIsPortait = IsPortait(inferredOrientation);
            UnlockOrientation(inferredOrientationIsPortait);

            yield return new WaitForEndOfFrame();

            CurrentOrientation = Screen.orientation = inferredOrientation;
            if(Screen.orientation != CurrentOrientation)
                Screen.orientation = CurrentOrientation;
       
            yield return new WaitForEndOfFrame();
            
            // Must be cleared before the nested ChangeOrientation, which would otherwise wait
            // forever on this routine's own flag.
            _operationInProgress = false;

            yield return ChangeOrientation(_lastOrientation, null);

            // Re-enables autorotation within whichever family the screen ended up in.
            SetAutoRotation(IsCurrentlyPortrait);
        }
        
        /// <summary>
        /// Uses the device reading only when it matches the saved family: with LandscapeLeft saved,
        /// a LandscapeRight reading gives LandscapeRight, but a Portrait reading gives the saved
        /// LandscapeLeft.
        /// </summary>
        private ScreenOrientation InferScreenOrientationFromDeviceOrientation()
        {
            var inferredOrientation = _deviceOrientationWatchdog.InferredScreenOrientation;

            // Only use the orientation if it matches the expected, otherwise use last orientation.
            if (HasSameOrientation(inferredOrientation, _lastOrientation))
                return inferredOrientation;
       
            return _lastOrientation;
        }

        #endregion

        public void Dispose()
        {
            // Disposes the watchdog once; clearing the field makes later calls do nothing.
            if (_deviceOrientationWatchdog != null)
            {
                _deviceOrientationWatchdog.Dispose();
                _deviceOrientationWatchdog = null;
            }
        }
    }
}
