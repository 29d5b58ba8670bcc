/*
 * Presents a CRM whose target action is a display ad. A click tries to play a video ad for the
 * CRM's placement and, whether or not one plays, ends by reporting the CRM click through the base
 * presenter. Orientation is unlocked before the video and restored after it. The success and
 * failure paths both wait PostAdsActionDelay, then submit the restore to the scheduler, and run
 * their follow-up only once the restore promise resolves. When no video can be shown, the no-ads
 * error is raised with a callback that sends the click.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.IronSource;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.JalraTo.Utilities;

namespace SelneTia.JalraTo.Mvp.Presenters.Crms
{
    public class CrmDisplayAdPresenter : GenericCrmPresenter
    {
        public event Action AdRequested;

        private const float
            PostAdsActionDelay = .5f;

        private string _placementName;

        private ICashmanIronSourceModel IronSourceModel { get { return Locator.Get<ICashmanIronSourceModel>(); } }

        /// <summary>
        /// False when Initialize stored no placement, when the IronSource model is null, or when it
        /// reports no video ready.
        /// </summary>
        private bool IsVideoAdsAvailable
        {
            get
            {
                return !_placementName.IsNullOrEmptyOrWhiteSpace() &&
                       IronSourceModel != null &&
                       IronSourceModel.IsVideoAvailable;
            }
        }

        public override bool Initialize(Crm crm)
        {
            var result = base.Initialize(crm);
            var displayAdTargetAction = crm.TargetAction as ILiveOpsDisplayAdTargetAction;
            if (displayAdTargetAction == null)
            {
                Log.Warn(this, "crm.TargetAction as ILiveOpsDisplayAdTargetAction is NULL");
                // Fails even when the base succeeded, and a base failure already leaves result
                // false, so both checks must pass.
                result = false;
            }
            else
            {
                _placementName = displayAdTargetAction.PlacementName;
            }
            return result;
        }

        public override void Clicked(IDictionary<string, string> data)
        {
            AdRequested.Call();
            // AdRequested fires before availability is checked, so listeners see every click,
            // including those that end in the no-ads error.
            if (!IsVideoAdsAvailable) NoAdsAvailable();
            else ApplicationModel.UnlockAllOrientations().Then(ShowVideo);
        }

        private void ShowVideo()
        {
            IronSourceModel.ShowVideo(placementName: _placementName)
                .Then(OnShowVideoSuccess)
                .Fail(OnAdFailed);
        }

        private void OnShowVideoSuccess()
        {
            RestoreRotationThen(() => base.Clicked(null));
        }

        private void OnAdFailed(Exception exception)
        {
            Log.Debug(this, "OnAdFailed: Exception:{0}", exception.Message);
            RestoreRotationThen(NoAdsAvailable);
        }

        private void RestoreRotationThen(Action callback)
        {
            DoWithDelay(() => Scheduler.Instance.SubmitAction(() => ApplicationModel.RestoreLockedOrientations().Then(callback)));
        }

        private void DoWithDelay(Action action)
        {
            TimeoutUtil.AddTimeout(action, PostAdsActionDelay);
        }

        private void NoAdsAvailable()
        {
            ThrowError(CashmanError.NoAdsAvaliable, () => base.Clicked(null));
        }
    }
}
