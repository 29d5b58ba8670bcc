/*
 * Restarts the app's preload sequence when it is entered from a game rather than at first launch.
 * Entering the state runs the base entry logic and then clears the current slot's notifications.
 * Startup builds a fresh promise chain that runs application start, lobby asset download, provider
 * asset download and game asset download in that order. After that it continues to the lobby, and
 * the chain is finalized whether it succeeds or not. Destroying the presenter finalizes the chain
 * as well.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Promises.Impl;
using UnityEngine;
using IPromise = SelneTia.CyleBex.Core.Promises.IPromise;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	public class ApplicationPreloaderPresenterFromGame : ApplicationPreloaderPresenter
	{
		private ICashmanNotificationsModel NotificationsModel
		{
			get { return Locator.Get<ICashmanNotificationsModel>(); }
		}

		public override void OnEnterState()
		{
			base.OnEnterState();
			// Slot notifications are cleared after the base entry logic, once the state has been
			// entered.
			NotificationsModel.ClearCurrentSlotNotifications();
		}

		protected override void DoStartup()
		{
			Log.Info(this,"Attempting Startup After Game");
			Chain = new PromiseChain();
			((IPromise)Chain
				.Chain(StartApplication)
				.Chain(DownloadLobbyAssets)
				.Chain(DownloadProviderAssets)
				.Chain(DownloadGameAssets))
				.Then(Lambda(ContinueToLobby))
				.Finally(FinalizeChain);
			// Nothing runs until Do is called. Building the chain alone starts no work.
			Chain.Do();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// Finalizing here as well as in Finally covers a presenter destroyed while the chain
			// is still running.
			FinalizeChain();
		}

		protected void ChangeOrientationAfterDelay(Action callback)
		{
			// Runs the orientation change as a coroutine in the scheduler's app group, so it does
			// not depend on this presenter's own coroutines.
			CoroutineScheduler.Instance.RunCoroutine(ResetOrientation(callback),CoroutineScheduler.CoroutineGroupType.AppGroup);
		}

		private IEnumerator ResetOrientation(Action callback)
		{
				yield return ChangeOrientation(ScreenOrientation.LandscapeLeft, callback);
		}
	}
}
