/*
 * Acts as the CRM state's entry point. Given a CRM, it picks a popup view path from the CRM's
 * display and target action types, loads that view and instantiates it under its own transform,
 * and initializes the view's GenericCrmPresenter with the CRM. The CRM model is told the CRM was
 * shown when that initialization succeeds, and told to close it when loading or initialization
 * fails. _shouldExit links OnInitializeState to OnEnterStateFinally: unless a load was started,
 * entering the state ends in an exit trigger. The actions queue's LeftPermitActionsPresenter flag
 * is set on exit and cleared on entry when a load was started.
 */
using System;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Crms
{
    public class CrmFactory : PresenterBehaviour,
        IInitializeStateHandler<Crm>,
        IEnterStateFinallyHandler,
        IExitStateHandler
    {
        /// <summary>
        /// Starts true so that entering the state without a CRM to load leaves at once; only the
        /// load step in OnInitializeState sets it false.
        /// </summary>
        private bool _shouldExit = true;

        private const string PopupCatalog = "ui/View_CrmImagePopupCatalog";
        private const string PopupGeneric = "ui/View_CrmImagePopupGeneric";
        private const string PopupUserProvidedDetail = "ui/View_CrmImagePopupUserProvidedDetail";
        private const string PopupMultipleTarget = "ui/View_CrmImagePopupMultipleTarget";
        private const string PopupDisplayAd = "ui/View_CrmDisplayAd";

        protected ActionsModel ActionsModel { get { return Locator.Get<ActionsModel>(); } }

        /// <summary>
        /// Checks run in priority order and the first match wins. For example, a CRM with a catalog
        /// display action and a form target action gets PopupCatalog, because the display-action
        /// checks come first. A CRM whose last target tuple ends at a product location also gets
        /// PopupCatalog, even if its target action is a display ad.
        /// </summary>
        private static string GetAssetPath(Crm crm)
        {
            if (crm.DisplayAction.Is<ILiveOpsMultipleChoiceDisplayAction>()) return PopupMultipleTarget;
            if (crm.DisplayAction.Is<ILiveOpsCatalogDisplayAction>()) return PopupCatalog;
            if (crm.TargetAction.Is<ILiveOpsFormTargetAction>()) return PopupUserProvidedDetail;

            var lastEndLocationTargetActionTuple = crm.TargetActions.LastOrDefault();

            var endLocation = lastEndLocationTargetActionTuple.EndLocation;
            if (endLocation != null && endLocation.Is<ILiveOpsProductEndLocation>()) return PopupCatalog;

            if (crm.TargetAction.Is<ILiveOpsDisplayAdTargetAction>()) return PopupDisplayAd;

            return PopupGeneric;
        }

        private string GetDebugInfo(Crm crm)
        {
            // Builds a line such as "Foo, [Bar, Null EndLocationAction]", with one bracketed pair
            // per target tuple, using only the part of each type name after its last dot.
            string debugInfo = crm.DisplayAction == null ?
                "Null DisplayAction" :
                crm.DisplayAction.GetType().ToString().Split('.').Last();
            foreach (var targetActionEndLocationTuple in crm.TargetActions)
            {
                var targetActionDebugInfo = targetActionEndLocationTuple.TargetAction == null ?
                                            "Null TargetAction" :
                                            targetActionEndLocationTuple.TargetAction.GetType().ToString().Split('.').Last();

                var endLocationDebugInfo = targetActionEndLocationTuple.EndLocation == null ?
                                            "Null EndLocationAction" :
                                            targetActionEndLocationTuple.EndLocation.GetType().ToString().Split('.').Last();

                debugInfo += ", " + string.Format("[{0}, {1}]", targetActionDebugInfo, endLocationDebugInfo);
            }

            return debugInfo;
        }

        public void OnInitializeState(Crm crm)
        {
            string debugInfo = GetDebugInfo(crm);
            Log.Info(this, "Handling CRM with property types: {0}", debugInfo);

            string crmAsset = GetAssetPath(crm);
            Log.Info(this, "Selected crm view with path: {0}", crmAsset);

            if (crmAsset == null)
            {
                Log.Warn(this, "We don't have a CRM handler for {0}. >>  Closing it immediately!", debugInfo);
                Locator.Get<ICashmanCrmModel>().CloseCrm(crm);
                return;
            }

            // Cleared before the asynchronous load so that OnEnterStateFinally keeps the state
            // open instead of exiting, whatever the load's outcome.
            _shouldExit = false;
            // A failed load is logged and the CRM is closed.
            LoadAsset<UnityEngine.Object>(crmAsset)
                .Then((asset) =>
                {
                    var go = Instantiator.Instantiate(asset, transform) as GameObject;

                    var presenter = go.GetComponent<GenericCrmPresenter>();

                    var initialized = presenter.Initialize(crm);

                    if (!initialized)
                    {
                        Locator.Get<ICashmanCrmModel>().CloseCrm(crm);
                        Log.Warn(this, "failed to initialize crm");
                    }
                    else
                    {
                        Locator.Get<ICashmanCrmModel>().ShownCrm(crm);
                    }
                })
                .Fail(ex =>
                {
                    Log.Warn(this, "Failed to load CRM with asset name:{0} ex:{1}", crmAsset, ex.Message);
                    Locator.Get<ICashmanCrmModel>().CloseCrm(crm);
                });
        }

        public void OnExitState()
        {
            ActionsModel.SetDisabledFlag(ActionsQueueDisabledFlag.LeftPermitActionsPresenter);
        }

        public void OnEnterStateFinally()
        {
            if (_shouldExit)
            {
                Dispatch(StateMachineEvents.Triggers.ToExit);
            }
            else
            {
                // Clears the disabled flag that OnExitState sets, while a CRM view stays up.
                ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.LeftPermitActionsPresenter);
            }
        }
    }
}
