/*
 * Blocks input while a loading curtain plays, then hands control back and removes itself. Awake
 * finds the scene's GdkInputHandler, keeps it in _gdkInputHandler and disables it, while entering
 * a state calls DisableUI. When the animation end event fires, the scheduler runs a callback one
 * frame later that calls EnableUI, re-enables the stored handler and destroys this game object.
 */
using Elrorex.Gdk;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class GameGenericPreloaderCurtainView : BaseViewAnimation, IEnterStateHandler
    {
        private GdkInputHandler _gdkInputHandler;

        private void Awake()
        {
            // FindObjectOfType returns one matching object or null; when none is found the field
            // stays null and EnableGdkInput later only logs a warning.
            if (FindObjectOfType(typeof(GdkInputHandler)) is GdkInputHandler gdkInputHandler)
            {
                _gdkInputHandler = gdkInputHandler;
                _gdkInputHandler.enabled = false;
            }
            else
            {
                Log.Warn(this, "Couldn't find GdkInputHandler");
            }
        }

        public void OnEnterState()
        {
            DisableUI();
        }

        public void OnAnimationEventEnd()
        {
            // The callback is deferred by one frame through the shared CoroutineScheduler
            // singleton instead of running inside the animation event itself.
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(
                CoroutineScheduler.ExecuteAfterFrames(1, OnAnimationEndCallback, CoroutineScheduler.WaitFor.NextFrame));
        }
        
        private void OnAnimationEndCallback()
        {
            EnableUI();
            EnableGdkInput();
            
            if (gameObject != null)
            {
                // Destroying the game object ends the curtain, so the end callback runs at most
                // once per instance.
                Destroy(gameObject);
            }
        }
        
        private void EnableGdkInput()
        {
            if (_gdkInputHandler != null)
            {
                _gdkInputHandler.enabled = true;
            }
            else
            {
                Log.Warn(this, "Couldn't find GdkInputHandler");
            }
        }
    }
}
