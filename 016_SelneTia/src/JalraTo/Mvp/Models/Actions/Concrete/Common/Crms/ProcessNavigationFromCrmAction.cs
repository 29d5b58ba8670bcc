/*
 * Turns a finished CRM interaction into a queue of follow-up navigation actions. A dismissed CRM
 * queues only an exit from the CRM state. Otherwise the last target entry of the CRM is read, and
 * its end location is handled before its target action. The end location step records whether it
 * handled a product end location, and the target action step reads that flag to skip the shop
 * gate. If neither step added anything to this queue, an exit is queued, so the queue always holds
 * at least one action.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Collectables;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Utility;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;
using System.Linq;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms
{
    internal class ProcessNavigationFromCrmAction : AbstractActionsCreatingActionsQueue
    {

        private readonly Framework.Mvp.Models.Crms.Data.Crm _crm;
        private readonly GenericCrmClickedPayload _genericCrmClickedPayload;
        /// <summary>
        /// Null when no click payload was given; NavigateToProductPaymentAction then receives null
        /// as its option index.
        /// </summary>
        private readonly int? _crmSelectedOptionIndex;
        private readonly bool _crmWasDimissed;

        /// <summary>
        /// Set by ProcessNavigationFromEndLocation and read by ProcessNavigationFromTargetAction,
        /// so it relies on ProcessTarget handling the end location first.
        /// </summary>
        private bool _productEndLocationHandled;

        public ProcessNavigationFromCrmAction(Framework.Mvp.Models.Crms.Data.Crm crm, GenericCrmClickedPayload clickedPayload, bool crmDismissed)
            : base("NavigateFromCrmAction", ActionsPriorities.Default)
        {
            _crm = crm;
            _genericCrmClickedPayload = clickedPayload;
            _crmSelectedOptionIndex = _genericCrmClickedPayload?.SelectedOptionIndex;
            _crmWasDimissed = crmDismissed;
        }

        private ICashmanCollectablesModel CollectablesModel => Locator.Get<ICashmanCollectablesModel>();

        private IActionsModel ActionsModel => Locator.Get<IActionsModel>();
        private ICashmanCrmModel CrmModel => Locator.Get<ICashmanCrmModel>();

        /// <summary>
        /// Counts only actions added to this queue. Actions handed to the global ActionsModel, such
        /// as the open-box action, do not count.
        /// </summary>
        private bool IsNavigationActionCreated => Count > 0;

        /// <summary>
        /// Queues a frame wait followed by the state trigger. A negative delay skips the wait, but
        /// the default of zero still adds a zero-frame wait.
        /// </summary>
        private void AddNavigateToStateAction(StateMachineEvents.Triggers trigger, int framesDelay = 0)
        {
            if (framesDelay >= 0)
            {
                AddAction(new WaitForFramesAction(framesDelay));
            }

            AddAction(new NavigateToStateAction(trigger, ActionsPriorities.Default));
        }

        /// <summary>
        /// Called by the base queue to fill it. Last() throws InvalidOperationException on an empty
        /// sequence, so a CRM that was not dismissed needs at least one target entry.
        /// </summary>
        protected override void CreateActions()
        {
            if (_crmWasDimissed)
            {
                QueueBackAction();
            }
            else
            {
                ProcessTarget(_crm.TargetActions.Last());
            }
        }

        private void ProcessTarget(TargetActionEndLocationTuple targetActionEndLocationTuple)
        {
            // The end location must run before the target action so that
            // _productEndLocationHandled is already set when the shop branch checks it.
            ProcessNavigationFromEndLocation(targetActionEndLocationTuple.EndLocation);
            ProcessNavigationFromTargetAction(targetActionEndLocationTuple.TargetAction);

            // Example: a collectables box target with OpenBox true adds its action to the global
            // model. If the end location matched none of the three handled types, Count is still
            // 0, and the exit is queued here.
            if (!IsNavigationActionCreated)
            {
                QueueBackAction();
            }
        }

        private void QueueBackAction()
        {
            AddAction(new ExitCrmStateAction(ActionsPriorities.Default));
        }

        private void ProcessNavigationFromEndLocation(ILiveOpsEndLocation endLocation)
        {
            // Game and category end locations queue the CRM exit ahead of their navigation
            // actions.
            if (endLocation.Is<ILiveOpsGameEndLocation>())
            {
                var gameEndLocation = (ILiveOpsGameEndLocation) endLocation;
                QueueBackAction();
                AddAction(new NavigateToGameActions(gameEndLocation.Game, ActionsPriorities.Default));
            }
            else if (endLocation.Is<ILiveOpsCategoryEndLocation>())
            {
                var categoryEndLocation = (ILiveOpsCategoryEndLocation) endLocation;
                QueueBackAction();
                AddAction(new NavigateToCategoryActions(categoryEndLocation.Category, ActionsPriorities.Default));
            }
            else if (endLocation.Is<ILiveOpsProductEndLocation>())
            {
                // Set before the catalog check, so even an invalid catalog suppresses the shop
                // gate in the target action step.
                _productEndLocationHandled = true;
                var productEndLocation = endLocation as ILiveOpsProductEndLocation;

                // A valid catalog queues the payment navigation with the selected option index; an
                // invalid one queues only the exit.
                if (CashmanCrmModel.IsValidProductCatalog(productEndLocation))
                {
                    AddAction(new NavigateToProductPaymentAction(productEndLocation, _crmSelectedOptionIndex));
                }
                else
                {
                    QueueBackAction();
                }
            }
        }

        private void ProcessNavigationFromTargetAction(ILiveOpsTargetAction targetAction)
        {
            // Skipped when a product end location was already handled, so a product offer with a
            // shop target does not also open the shop.
            if (!_productEndLocationHandled && targetAction.Is<ILiveOpsShopTargetAction>())
            {
                AddAction(new NavigateToGateAction(
                    StateMachineEvents.Triggers.ShopEntry,
                    StateMachineEvents.Triggers.ToShop,
                    ActionsPriorities.Default));
            }
            else if (targetAction.Is<ILiveOpsFacebookTargetAction>())
            {
                // A logged-in user only gets the exit trigger. Otherwise the current CRM is hidden
                // and the Facebook login settings state is entered after a one-frame wait.
                if (Locator.Get<ICashmanFacebookModel>().IsLoggedIn)
                {
                    AddNavigateToStateAction(StateMachineEvents.Triggers.ToExit);
                }
                else
                {
                    Locator.Get<ICashmanCrmModel>().HideCurrentCrm();
                    AddNavigateToStateAction(StateMachineEvents.Triggers.ToSettingsFacebookLogin, 1);
                }
            }
            else if (targetAction.Is<ILiveOpsGameUiTargetAction>())
            {
                // The CRM exit is queued before any collectables screen or exit trigger, so it
                // runs first.
                QueueBackAction();
                var gameUiAction = targetAction as ILiveOpsGameUiTargetAction;
                if (gameUiAction != null)
                {
                    switch (gameUiAction.UiElementType)
                    {
                        case CrmUiElementType.CollectablesAlbum:
                            AddAction(new OpenCollectablesFeatureAction(Data.Collectables.Payloads.CollectablesViewLocation.Album, ActionsPriorities.ShopCollectablesAction));
                            break;
                        case CrmUiElementType.CollectablesBoxInventory:
                            AddAction(new OpenCollectablesFeatureAction(Data.Collectables.Payloads.CollectablesViewLocation.Inventory, ActionsPriorities.ShopCollectablesAction));
                            break;
                        default:
                            AddNavigateToStateAction(StateMachineEvents.Triggers.ToExit);
                            break;
                    }
                }
                else
                {
                    AddNavigateToStateAction(StateMachineEvents.Triggers.ToExit);
                }
            }
            else if (targetAction.Is<ILiveOpsCollectablesBoxTargetAction>())
            {
                var collectablesBoxAction = targetAction as ILiveOpsCollectablesBoxTargetAction;

                if (collectablesBoxAction != null && collectablesBoxAction.OpenBox)
                {
                    var openBoxAction = new OpenCollectablesBoxAction(
                        collectablesBoxAction.AlbumId,
                        collectablesBoxAction.TierId,
                        CollectablesOpenBoxLocationType.FromCrm,
                        ActionsPriorities.ShopCollectablesAction);

                    // Goes to the global actions model through AddActionUnique instead of this
                    // queue, so it does not count toward IsNavigationActionCreated.
                    ActionsModel.AddActionUnique(openBoxAction, "OpenBox");
                }
                else
                {
                    AddNavigateToStateAction(StateMachineEvents.Triggers.ToExit);
                }
            }
            else if (targetAction.Is<ILiveOpsDisplayAdTargetAction>())
            {
                // Display ad targets only leave the CRM state.
                QueueBackAction();
            }
        }

        public override string ToString()
        {
            return string.Format(
                "[Process Navitation From Crm Action offerId={0}]",
                _crm.OfferId);
        }
    }
}
