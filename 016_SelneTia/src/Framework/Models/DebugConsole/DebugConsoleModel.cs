/*
 * Sends an analytics event each time the in-scene console-opening gesture fires. Initialize finds
 * the OpenConsoleGesture object and subscribes to its opening event, and Dispose removes that
 * subscription.
 */
using System;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.Framework.Mvp;
using UnityEngine;
using Selderen.Console;

namespace SelneTia.Framework.Models.DebugConsole
{
	public class DebugConsoleModel : Model
	{
		private OpenConsoleGesture _debugConsoleGesture;

		#region Vitriol overrides
		protected override void Initialize()
		{
			RegisterForDebugConsoleEvents();
		}

		protected override void Dispose()
		{
			// The field stays null after the early return in RegisterForDebugConsoleEvents, so
			// there is nothing to unsubscribe.
			if (_debugConsoleGesture != null)
			{
				_debugConsoleGesture.DebugConsoleOpening -= OnDebugConsoleOpening;
			}
		}
		#endregion

		#region Event registrations
		private void RegisterForDebugConsoleEvents()
		{
			_debugConsoleGesture = GameObject.FindObjectOfType<OpenConsoleGesture>();

			// When no gesture object exists at Initialize, the model stays unsubscribed for its
			// lifetime, because only Initialize calls this method.
			if (_debugConsoleGesture == null)
			{
				return;
			}

			_debugConsoleGesture.DebugConsoleOpening += OnDebugConsoleOpening;
		}
		#endregion

		#region Event Handlers
		void OnDebugConsoleOpening()
		{
			CoreTechContext.NewRelic.RecordEvent("Debug Console Opened", null);
		}
		#endregion
	}
}
