/*
 * Contracts for the CRM model and its banner model. The CRM model holds the current Crm in a
 * bindable property and reports clicks and closes through events. It sends click, shown and close
 * actions, each returning a promise. It validates CRMs and live-ops target actions, reports
 * whether a CRM is pending, relays the completion of reward animations, and raises HideCrmEvent
 * when HideCurrentCrm is called.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Crms;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

namespace SelneTia.JalraTo.Mvp.Models.Crms
{
    public interface ICashmanCrmModel : IModel
    {
        event Action<GenericCrmClickedPayload> OnCrmClicked;
        event Action<Crm> OnCrmClosed;
        
        bool IsEnabled { get; }
        /// <summary>
        /// Banner and tile collection have setters, while IsEnabled is read-only.
        /// </summary>
        bool IsBannersCollectionEnabled { get; set; }
        bool IsTilesCollectionEnabled { get; set; }

        BindableProperty<Crm> Crm { get; }
        BindableProperty<bool> IsCrmInUse { get; }

        /// <summary>
        /// data and selectedOptionIndex are optional, and crmAction defaults to ACTION_PRIMARY.
        /// </summary>
        IPromise ClickCrm(Crm crm, IDictionary<string, string> data = null, CrmAction crmAction = CrmAction.ACTION_PRIMARY, int? selectedOptionIndex = null);
        IPromise ShownCrm(Crm crm);
        IPromise CloseCrm(Crm crm);

        Crm GetCrmPayload();
        void ClearCrm();

        bool IsValidCrm(Crm crm);
        bool IsValidTargetAction(ILiveOpsTargetAction targetAction);

        bool HasPendingCrm { get; }

        /// <summary>
        /// A caller passes the finished animation kind to RegisterCrmRewardAnimationComplete, and
        /// handlers receive the same kind through this event.
        /// </summary>
        event Action<CrmRewardAnimationType> OnCrmRewardAnimationComplete;
        void RegisterCrmRewardAnimationComplete(CrmRewardAnimationType rewardAnimation);
        event Action HideCrmEvent;
        void HideCurrentCrm();
    }

    public interface ICashmanCrmBannerModel : ICrmBannerModel
    {
        BindableProperty<ICrmBanner> CrmBanner { get; }
        /// <summary>
        /// clearReference defaults to true.
        /// </summary>
        ICrmBanner GetExpiredCrmBanner(bool clearReference = true);
    }
}
