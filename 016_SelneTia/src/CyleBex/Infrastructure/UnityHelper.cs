/*
 * Turns Unity's frame, focus, pause, quit, destroy and log callbacks into plain C# events, so code
 * that is not a MonoBehaviour can subscribe through this one component. Each handler checks its
 * event for null before raising it, because invoking an event with no subscribers would throw. The
 * log hook is attached in Awake, so messages logged before this component wakes are not relayed.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
 
namespace SelneTia.CyleBex.Infrastructure
{
	public class UnityHelper : MonoBehaviour, IUnityLifecycle, IUnityActions
    {
		public event Application.LogCallback LogMessageReceived;
		public event Action< bool > ApplicationFocused;
		public event Action< bool > ApplicationPaused;
		public event Action ApplicationQuit;
		public event Action OnLateUpdate;
		public event Action OnUpdate;
        public event Action Destroyed;
        public event Action OnBackButtonPressed;
	 
		private void Awake ()
		{
			Application.logMessageReceived += OnLogMessageReceived;
		}
         
        #region Notifications
		private void OnLogMessageReceived (string condition, string stacktrace, LogType type)
		{
			if (LogMessageReceived != null) { LogMessageReceived (condition, stacktrace, type); }
		}
		 
		private void OnApplicationFocus (bool hasFocus)
		{
			if (ApplicationFocused != null) { ApplicationFocused (hasFocus); }
		}
		 
		private void OnApplicationPause (bool pauseStatus)
		{
			if (ApplicationPaused != null) { ApplicationPaused (pauseStatus); }
		}
		 
		private void OnApplicationQuit ()
		{
			if (ApplicationQuit != null) { ApplicationQuit (); }
		}
         
        private void LateUpdate ()
        {
            if (OnLateUpdate != null) { OnLateUpdate (); }
        }
		 
		private void Update ()
		{
			if (OnUpdate != null) { OnUpdate (); }
            
            // The back button is read as an Escape key press, which Unity also reports for the
            // Android back key. The key is only polled while someone listens, and a press fires
            // the event once for the frame it goes down.
            if ((OnBackButtonPressed != null) && Input.GetKeyDown (KeyCode.Escape))
                OnBackButtonPressed();
		}
         
        private void OnDestroy ()
        {
            if (Destroyed != null) { Destroyed (); }
        }
        #endregion
	}
}
