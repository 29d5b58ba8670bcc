/*
 * Tracks the single pending CRM fed by the live-ops model and runs show, click and close actions
 * for it or for the banner model's current or expired banner. Each action first checks that the
 * CRM is one of those, then notifies the CRM, then returns the promise from its target action, or
 * an already-dispatched one when there is none. GetCrmPayload sets an in-use flag that ClearCrm
 * and CloseCrm reset, and IsValidCrm consults it. Initialize hooks the pending-item handler and
 * Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.Crms.Impl;
using SelneTia.Framework.Mvp.Models.LiveOps;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.Impl;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Domains.Crm;
using UnityEngine;
using IPromise = SelneTia.CyleBex.Core.Promises.IPromise;

namespace SelneTia.JalraTo.Mvp.Models.Crms
{

    public class CashmanCrmModel : CrmModel, ICashmanCrmModel
    {
        /// <summary>
        /// Raised after Clicked has been called on the CRM, with the click data and selected option
        /// bundled together.
        /// </summary>
        public event Action<GenericCrmClickedPayload> OnCrmClicked;
        public event Action<Crm> OnCrmClosed;
        public event Action HideCrmEvent;

        private readonly MutableBindableProperty<Crm> _crm = new MutableBindableProperty<Crm>();
        private readonly MutableBindableProperty<bool> _isCrmInUse = new MutableBindableProperty<bool>();

        /// <summary>
        /// Both collection flags forward straight to CoreTechContext.Crms; this model keeps no copy
        /// of them.
        /// </summary>
        public bool IsBannersCollectionEnabled { get { return CoreTechContext.Crms.IsBannersCollectionEnabled; } set { CoreTechContext.Crms.IsBannersCollectionEnabled = value; } }
        public bool IsTilesCollectionEnabled { get { return CoreTechContext.Crms.IsTilesCollectionEnabled; } set { CoreTechContext.Crms.IsTilesCollectionEnabled = value; } }

        public BindableProperty<Crm> Crm { get { return _crm; } }

        /// <summary>
        /// Resolved through Get on every access rather than cached.
        /// </summary>
        private ICashmanCrmBannerModel CrmBannerModel { get { return Get<ICashmanCrmBannerModel>(); } }
        private ICashmanCollectablesModel CollectablesModel { get { return Get<ICashmanCollectablesModel>(); } }

        public BindableProperty<bool> IsCrmInUse { get { return _isCrmInUse; } }

        /// <summary>
        /// Reading the payload marks the CRM as in use, which makes IsValidCrm reject every CRM
        /// until ClearCrm or CloseCrm resets the flag.
        /// </summary>
        public Crm GetCrmPayload()
        {
            _isCrmInUse.Value = true;

            return _crm.Value;
        }

        public void ClearCrm()
        {
            _isCrmInUse.Value = false;
        }

        /// <summary>
        /// True only when there is a current CRM whose state is Shown or Clicked; no CRM or any
        /// other state gives false.
        /// </summary>
        public bool HasPendingCrm
        {
            get
            {
                if (_crm.Value == null)
                {
                    return false;
                }

                if (_crm.Value.State == LiveOpsItemState.Shown || _crm.Value.State == LiveOpsItemState.Clicked)
                {
                    return true;
                }

                return false;
            }
        }

        public event Action<CrmRewardAnimationType> OnCrmRewardAnimationComplete;

        public void RegisterCrmRewardAnimationComplete(CrmRewardAnimationType rewardAnimation)
        {
            OnCrmRewardAnimationComplete.Call(rewardAnimation);
        }

        /// <summary>
        /// A promise target action supplies its Outcome, so callers wait on the real result;
        /// otherwise the absence is logged and an already-dispatched promise lets callers continue
        /// at once.
        /// </summary>
        private static IPromise GetDefferedResponse(Crm crm, string actionName)
        {
            ILiveOpsPromiseTargetAction promiseAction = crm.TargetAction as ILiveOpsPromiseTargetAction;

            if (promiseAction != null)
            {
                return promiseAction.Outcome;
            }

            Log.Info(typeof(CashmanCrmModel).Name.Split('.').Last(), string.Format("No TargetAction on crm whilst performing: {0}", actionName));
            Promise promise = new Promise();
            promise.Dispatch();
            return promise;
        }

        /// <summary>
        /// On success it returns true with a null promise, so callers must obtain their own; on
        /// failure it returns false with a promise already failed with the exception, which callers
        /// return as is.
        /// </summary>
        private bool VerifyIsCurrentCrm(Crm crm, out IPromise promise)
        {
            Exception ex = null;

            if (crm == null)
            {
                ex = new ArgumentNullException("crm cannot be null");
            }

            // Accepts the pending CRM, the banner model's current banner or its expired banner.
            // The expired check runs only when the first two fail, and it clears the stored
            // expired banner even when this crm does not match it.
            if (crm != _crm.Value && crm != CrmBannerModel.Crm && crm != CrmBannerModel.GetExpiredCrmBanner(true))
            {
                ex = new ArgumentException("crm instance isn't current active crm or active banner");
            }

            if (ex != null)
            {
                promise = new Promise();
                promise.ReportFail(ex);
                return false;
            }

            promise = null;

            return true;
        }


        /// <summary>
        /// Valid only when the CRM exists, is not already Shown, no CRM is in use and every target
        /// action passes IsValidTargetAction; an empty TargetActions list passes the loop.
        /// </summary>
        public bool IsValidCrm(Crm crm)
        {

            if ((crm == null) || crm.State == LiveOpsItemState.Shown || IsCrmInUse.Value )
            {
                return false;
            }

            foreach (TargetActionEndLocationTuple target in crm.TargetActions)
            {
                if (!IsValidTargetAction(target.TargetAction))
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsValidTargetAction(ILiveOpsTargetAction targetAction)
        {
            // A collectables-box action needs a current album whose id equals AlbumId and that has
            // a box tier with id TierId; for album 7 and tier 2, album 7 must be current and hold
            // a tier with id 2.
            if (targetAction.Is<ILiveOpsCollectablesBoxTargetAction>())
            {
                ILiveOpsCollectablesBoxTargetAction target = targetAction as ILiveOpsCollectablesBoxTargetAction;
                if (target != null && CollectablesModel.HasCurrentAlbum && CollectablesModel.CurrentAlbum.Value.Id == target.AlbumId)
                {
                    IBoxTier tier = CollectablesModel.CurrentAlbum.Value.BoxTiers.FirstOrDefault(a => a.Id == target.TierId);
                    if (tier != null)
                    {
                        return true;
                    }
                }

                return false;
            }

            // Game UI actions need a current album, and every other action type is valid.
            return !(targetAction.Is<ILiveOpsGameUiTargetAction>() && !CollectablesModel.HasCurrentAlbum);
        }

        /// <summary>
        /// The CRM is marked clicked and its deferred promise fetched before OnCrmClicked fires, so
        /// subscribers run after Clicked.
        /// </summary>
        public IPromise ClickCrm(Crm crm, IDictionary<string, string> data = null, CrmAction crmAction = CrmAction.Target, int? selectedOptionIndex = null)
        {
            IPromise promise;
            if (VerifyIsCurrentCrm(crm, out promise))
            {
                crm.Clicked(data, crmAction);
                promise = GetDefferedResponse(crm, "ClickCrm");

                GenericCrmClickedPayload payload = new GenericCrmClickedPayload(crm, data, selectedOptionIndex);
                OnCrmClicked.Call(payload);

                return promise;
            }

            return promise;
        }

        public IPromise ShownCrm(Crm crm)
        {
            IPromise promise;

            if (VerifyIsCurrentCrm(crm, out promise))
            {
                // Shown is called on the CRM before its promise is fetched.
                crm.Shown();
                promise = GetDefferedResponse(crm, "ShownCrm");
            }

            return promise;
        }

        public IPromise CloseCrm(Crm crm)
        {
            IPromise promise;

            // Subscribers hear OnCrmClosed before Closed runs. The pending slot is emptied only if
            // it still holds this CRM, so closing a banner leaves it alone. The in-use flag is
            // then cleared, and Triggered runs last.
            if (VerifyIsCurrentCrm(crm, out promise))
            {
                UnityEngine.Debug.Log("close crm");
                OnCrmClosed.Call(crm);
                crm.Closed(CrmAction.Target);
                promise = GetDefferedResponse(crm, "CloseCrm");

                if (_crm.Value == crm)
                {
                    _crm.Value = null;
                }

                _isCrmInUse.Value = false;

                crm.Triggered();
            }

            return promise;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Subscribes through the concrete LiveOpsModel, while the handler reads the item
            // through ILiveOpsModel.
            Get<LiveOpsModel>().PendingItem += OnLiveOpsPendingItem;
        }

        protected override void Dispose()
        {
            Get<LiveOpsModel>().PendingItem -= OnLiveOpsPendingItem;
        }

        private void OnLiveOpsPendingItem()
        {
            // A null pending item clears the slot and a CRM replaces it; any other live-ops item
            // leaves the current CRM untouched.
            ILiveOpsItem item = Get<ILiveOpsModel>().GetPendingItem();

            if ((item == null) || (item.Is<Crm>()))
            {
                _crm.Set(item as Crm);
            }
        }

        public void HideCurrentCrm()
        {
            HideCrmEvent.Call();
        }

        /// <summary>
        /// Accepts catalogs of one to three products; 0 or 4 products give false.
        /// </summary>
        public static bool IsValidProductCatalog(ILiveOpsProductEndLocation productEndLocation)
        {
            var count = EnumerableCountExtension.Count(productEndLocation.CrmCatalog.Products);
            return 0 < count && !(count > 3);
        }
    }

    /// <summary>
    /// Bundle passed with OnCrmClicked; data and the selected option index may be null.
    /// </summary>
    public class GenericCrmClickedPayload
    {
        private readonly Crm _crm;
        private readonly IDictionary<string, string> _data;
        private readonly int? _selectedOptionIndex;

        public GenericCrmClickedPayload(Crm crm, IDictionary<string, string> data, int? selectedOptionIndex)
        {
            _crm = crm;
            _data = data;
            _selectedOptionIndex = selectedOptionIndex;
        }

        public Crm Crm
        {
            get { return _crm; }
        }

        public IDictionary<string, string> Data
        {
            get { return _data; }
        }

        public int? SelectedOptionIndex
        {
            get { return _selectedOptionIndex; }
        }
    }
}
