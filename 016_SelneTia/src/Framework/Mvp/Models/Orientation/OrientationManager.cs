/*
 * Changes the screen orientation inside a coroutine. Orientations count as the same when both are
 * in the same family, portrait or landscape. A busy flag makes overlapping requests wait their
 * turn. Each change forces the target orientation, then turns auto-rotation back on limited to the
 * target's family. InitializeOrientations should run before the first change so the tracked
 * current and last orientations start from the real screen.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Orientation
{
    public class OrientationManager
    {
        private ScreenOrientation _currentOrientation;
        private ScreenOrientation _lastOrientation;

        private bool _operationInProgress;

        public OrientationManager()
        {
        }

        public void InitializeOrientations()
        {
            _currentOrientation = Screen.orientation;
            _lastOrientation = _currentOrientation;
        }

        /// <summary>
        /// Keeps the saved last orientation when it is in the request's family but the screen is
        /// now in the other family. For example, last LandscapeRight, screen Portrait, request
        /// LandscapeLeft: the first check is true and the second false, so it returns
        /// LandscapeRight and restores the exact side.
        /// </summary>
        private ScreenOrientation GetLastSavedOrientationIfCompatible(ScreenOrientation newOrientation)
        {
            if (HasSameOrientation(newOrientation, _lastOrientation) && !HasSameOrientation(newOrientation, Screen.orientation))
            {
                return _lastOrientation;
            }
            else
            {
                return newOrientation;
            }
        }

        private bool IsPortait(ScreenOrientation orientation)
        {
            if (orientation == ScreenOrientation.Portrait ||
                orientation == ScreenOrientation.PortraitUpsideDown)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Anything that is not portrait counts as landscape, including AutoRotation, so
        /// AutoRotation matches LandscapeLeft in HasSameOrientation.
        /// </summary>
        private bool IsLandscape(ScreenOrientation orientation)
        {
            return !IsPortait(orientation);
        }

        private bool HasSameOrientation(ScreenOrientation orientationA, ScreenOrientation orientationB)
        {
            if (orientationA == orientationB) return true;

            //Is they are both portrait or in same, well they are similar
            if (IsPortait(orientationA) && IsPortait(orientationB)) return true;
            if (IsLandscape(orientationA) && IsLandscape(orientationB)) return true;

            return false;
        }
        
        /// <summary>
        /// By default only Portrait and LandscapeLeft pass the support check; any other target ends
        /// the coroutine without running the callback.
        /// </summary>
        public virtual IEnumerator ChangeOrientation(ScreenOrientation newOrientation, Action callback, bool saveLastOrientation = true)
        {
            if(!IsSupportedOrientation(newOrientation))
            {
                yield break;
            }
            
            //Queue Waiting
            if (_operationInProgress)
            {
                // Waits until the running change clears the busy flag.
                yield return new WaitUntil(() => !_operationInProgress);
            }

            //Already to the right orientation
            if(HasSameOrientation(newOrientation, _currentOrientation))
            {
                // A request in the current family counts as done: a LandscapeRight request while
                // LandscapeLeft is current changes nothing on screen, yet the callback still runs.
                SafeRaiseCallBack(callback);
                yield break;
            }

            _operationInProgress = true;

            // This compares against the live Screen.orientation, so it runs before the screen is
            // forced to a new value.
            newOrientation = GetLastSavedOrientationIfCompatible(newOrientation);
            // The family of the final target decides which auto-rotation directions are turned
            // back on at the end.
            bool isPortrait = IsPortait(newOrientation);

            //Unlock the any orientation so we can force a change
            RemoveAutoRotation();
            
            //Save last but not current so we can detect a miss-match
            if(saveLastOrientation)
            _lastOrientation = Screen.orientation;
            
            //Switch orientation
            _currentOrientation = newOrientation;
            
            // A frame passes between clearing auto-rotation and assigning the orientation.
            yield return new WaitForEndOfFrame();

            Screen.orientation = _currentOrientation;
            
            //Issue force a change if we are still not on the correct orientation
            yield return new WaitForEndOfFrame();

            // After another frame the target is assigned again if the screen has not taken it.
            if (Screen.orientation != _currentOrientation)
            {
                Screen.orientation = _currentOrientation;
            }
            
            // The callback runs before auto-rotation is restored.
            SafeRaiseCallBack(callback);


            //Lock the orientation to only use the left or right
            SetAutoRotation(isPortrait);

            // Clearing the flag last releases any calls waiting in the queue.
            _operationInProgress = false;

        }

        private void SafeRaiseCallBack(Action callback)
        {
            if (callback != null) callback();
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
            // Switching to AutoRotation with only the target family's two directions enabled lets
            // the device flip within that family but not leave it.
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = !isPortrait;
            Screen.autorotateToLandscapeRight = !isPortrait;
            Screen.autorotateToPortrait = isPortrait;
            Screen.autorotateToPortraitUpsideDown = isPortrait;
        }

        /// <summary>
        /// Subclasses can widen or narrow the accepted targets; the default rejects
        /// PortraitUpsideDown and LandscapeRight.
        /// </summary>
        protected virtual bool IsSupportedOrientation(ScreenOrientation value)
        {
            return value == ScreenOrientation.Portrait ||
                   value == ScreenOrientation.LandscapeLeft;
        }
    }
}
