/*
 * Keeps the fast-reload view up for at least two seconds and until the GdkModel restart has ended,
 * then dispatches back to the game. OnEnable blocks input, sets the expiry time, and starts a
 * coroutine that waits for it. It also listens for the restart-ended event. Whichever of the two
 * conditions is met last calls OnComplete.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Gdk;
using SelneTia.Framework.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

using SelneTia.Framework.Mvp.Models.Assets;
using IExtensions = System.Collections.IEnumerator;


namespace SelneTia.JalraTo.Mvp.Presenters
{

	public class GameFastReloadPresenter : PresenterBehaviour
	{
		private const float MinimumLifetime = 2.0f;
		private System.DateTime _expirationDate;
		/// <summary>
		/// Makes the back-to-game dispatch happen at most once, and is also set on disable so the
		/// waiting coroutine stops.
		/// </summary>
		private bool _completed;

		public GameFastReloadPresenter()
		{
		}

		public void OnEnable()
		{
			ApplicationModel.DisableInput();
			_completed = false;
			CreateExpirationDate();

			CoroutineScheduler.Instance.RunCoroutine(OnMessageExpired(), CoroutineScheduler.CoroutineGroupType.AppGroup, null, null);

			GdkModel.RestartEnded += OnRestartEnded;
		}

		public void OnDisable()
		{
			GdkModel.RestartEnded -= OnRestartEnded;
			_completed = true;
			ApplicationModel.EnableInput();
		}

		private void OnComplete()
		{
			// Both the coroutine and the restart event can reach this point, so the second caller
			// returns here.
			if (_completed)
			{
				return;
			}
			_completed = true;
			Dispatch(StateMachineEvents.Triggers.BackToGame, null);
		}

		private GdkModel GdkModel
		{
			get { return Locator.Get<GdkModel>(); }
		}
		
		/* ExpirationDate relates-to;
		 * 	1. FastReload diplay time
		 * 	2. Scene transition speed
		 */
		
		/* Invoke by OnEnable */
		private void CreateExpirationDate()
		{
			_expirationDate = System.DateTime.Now;
			_expirationDate = _expirationDate.AddSeconds(MinimumLifetime);
		}

		private bool HasExpired
		{
			// Compare gives zero or less when the expiry is at or before now, so reaching the
			// expiry time exactly counts as expired.
			get { return System.DateTime.Compare(_expirationDate, System.DateTime.Now) <= 0; }
		}

		private IEnumerator OnMessageExpired()
		{
			while (!HasExpired)
			{
				if (_completed)
				{
					yield break;
				}
				yield return null;
			}

			// If the restart is still running when the time runs out, the coroutine ends without
			// completing. OnRestartEnded then completes it, because by then HasExpired is true.
			if (HasRestartEnded)
			{
				OnComplete();
			}
		}

		private bool HasRestartEnded
		{
			get { return !GdkModel.IsRestarting; }
		}

		private void OnRestartEnded()
		{
			// A restart that ends before the two seconds are up is ignored here; the coroutine
			// completes once the time runs out.
			if (HasExpired)
			{
				OnComplete();
			}
		}
	}
}
