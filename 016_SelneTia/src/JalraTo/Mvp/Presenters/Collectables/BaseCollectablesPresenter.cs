/*
 * Routes collectables restart, exit and error handling through state-machine triggers. Every error
 * path first checks whether the feature is inaccessible or the season has ended. In that case it
 * shows the season-end error, whose dismissal exits the feature, instead of the requested error.
 * Restart and exit both turn album auto-sync back on, and exit also re-allows automatic
 * out-of-space errors. Asset download failures split on disk-space exceptions, and the OutOfSpace
 * scheduler flag is restored when that error is dismissed.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.Framework.Mvp.Models.Errors;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
	public abstract class BaseCollectablesPresenter : CashmanBasePresenterBehaviour
	{
		protected ICashmanCollectablesModel CollectablesModel
		{
			get { return Locator.Get<ICashmanCollectablesModel>(); }
		}

		/// <summary>
		/// Virtual, so a subclass can dispatch a different trigger while reusing
		/// RestartCollectables and ExitCollectablesFeature.
		/// </summary>
		protected virtual StateMachineEvents.Triggers RestartCollectablesTrigger
		{
			get { return StateMachineEvents.Triggers.RestartCollectables; }
		}

		protected virtual StateMachineEvents.Triggers ExitCollectablesTrigger
		{
			get { return StateMachineEvents.Triggers.ExitCollectables; }
		}

		
		protected void RestartCollectables()
		{
			Dispatch(RestartCollectablesTrigger, new RestartCollectablesPayload());
			CollectablesModel.SetAutoSyncPendingAlbumsEnabled(true);
		}
		
		public void ExitCollectablesFeature()
		{
			Dispatch(ExitCollectablesTrigger, new ExitingCollectablesPayload());
			CollectablesModel.SetAutoSyncPendingAlbumsEnabled(true);
			ErrorModel.SetAutomaticOutOfSpaceErrorDisplayingAllowed(true);
		}
		
		public void ThrowErrorAndRestartCollectables(Error error = null)
		{
			// A null argument falls back to the generic collectables error, so callers may omit
			// it.
			error = error ?? CollectablesErrorModel.GenericCollectablesError;

			if (TryThrowSeasonEndError()) return;
			ThrowError(error, RestartCollectables);
		}

		protected override void ThrowError(Error error, bool recordExceptionInNewRelic = true)
		{
			// Each overload runs this check first, so once the season has ended the caller's error
			// is dropped and the season-end error is shown instead.
			if (TryThrowSeasonEndError()) return;
			base.ThrowError(error, recordExceptionInNewRelic);
		}
		
		protected void ThrowError(Error error, Action callback)
		{
			if (TryThrowSeasonEndError()) return;
			base.ThrowError(error, callback);
		}
		
		private bool TryThrowSeasonEndError()
		{
			if (!CollectablesModel.IsFeatureAccessible.Value || CollectablesModel.HasSeasonEnded)
			{
				ThrowSeasonEndError();
				return true;
			}
			return false;
		}

		private void ThrowSeasonEndError()
		{
			// Calls base directly to skip this class's season-end checks, which would otherwise
			// route straight back here because the same condition still holds.
			base.ThrowError(CollectablesErrorModel.SeasonEndError, ExitCollectablesFeature);
		}

		protected void ThrowAssetDownloadException(Exception exception, Action callback)
		{
			if (exception.Is<DiskOutOfSpaceException>())
			{
				// The flag stays cleared while the storage-full error is showing;
				// OnDismissedOutOfSpaceError sets it again once the user dismisses it.
				AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.OutOfSpace);
				ThrowError(AssetError.DeviceStorageFull.WithCallBack(callback, false), OnDismissedOutOfSpaceError);
			}
			else
			{
				// Any other exception shows the generic asset error, with the caller's callback
				// attached the same way.
				ThrowError(AssetError.GenericAssetError.WithCallBack(callback, false));
			}
		}
		
		private void OnDismissedOutOfSpaceError()
		{
			AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.OutOfSpace);
		}
	}
}
