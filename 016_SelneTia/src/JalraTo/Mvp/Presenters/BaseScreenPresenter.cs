/*
 * Base for screen presenters that turn model changes and state entries into actions queued on the
 * shared ActionsModel. On Awake it runs the subclass subscription hook and then listens to the CRM
 * and manual bonus properties; valid values are queued as show actions. Each state entry registers
 * the presenter, cancels the actions queued on the previous entry and asks the subclass for new
 * ones. Actions call back through the explicit IBaseScreenPresenter members to dispatch triggers,
 * enter gates, go back or raise errors. OnDestroy removes the subscriptions, purges the queue and
 * unregisters.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms;
using JalraTo.Mvp.Models.Bonus;
using SelneTia.JalraTo.Mvp.Models.Crms;
using JalraTo.Mvp.Models.GDK;
using SelneTia.JalraTo.Mvp.Models.Jackpots;
using JalraTo.Mvp.Models.LevelUp;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Framework.Mvp.Models.Faye;
using SelneTia.Framework.Mvp.Models.Wallet.Impl;
using CoreData = SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.JalraTo.Mvp.Models.Android;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Game;
using StateMachineEvents;

namespace JalraTo.Mvp.Presenters
{
    public abstract class BaseScreenPresenter : PresenterBehaviour, IEnterStateHandler, IExitStateHandler, IBaseScreenPresenter
    {
        /// <summary>
        /// Holds only the actions added through AddEnterStateAction, so that the next state entry
        /// can cancel those without touching actions queued from CRM or bonus changes.
        /// </summary>
        private readonly List<IAction> _activeEnterStateActions = new List<IAction>();

        protected CashmanBonusModel BonusModel { get { return Locator.Get<CashmanBonusModel>(); } }
        protected virtual ICashmanGdkModel GdkModel { get { return Locator.Get<ICashmanGdkModel>(); } }
        protected virtual WalletModel WalletModel { get { return Locator.Get<WalletModel>(); } }
        protected virtual ICashmanJackpotsModel JackpotsModel { get { return Locator.Get<ICashmanJackpotsModel>(); } }
        protected virtual ICashmanGameModel GameModel { get { return Locator.Get<ICashmanGameModel>(); } }
        protected virtual ICashmanLevelUpModel LevelUpModel { get { return Locator.Get<ICashmanLevelUpModel>(); } }
        protected virtual IAndroidModel AndroidModel { get { return Locator.Get<IAndroidModel>(); } }
        protected virtual ICashmanNotificationsModel NotificationModel { get { return Locator.Get<ICashmanNotificationsModel>(); } }
        protected virtual ICashmanCrmModel CrmModel { get { return Locator.Get<ICashmanCrmModel>(); } }
        protected virtual ICashmanRewardsModel RewardsModel { get { return Locator.Get<ICashmanRewardsModel>(); } }
        protected virtual ActionsModel ActionsModel { get { return Locator.Get<ActionsModel>(); } }
        protected IFayeModel FayeModel { get { return Locator.Get<IFayeModel>(); } }

        protected virtual void Awake()
        {
            SetupActionsSubscriptions();
            SetupFayeActionSubscriptions();
        }

        /// <summary>
        /// Teardown runs in reverse order of setup. The queue is purged before the presenter is
        /// unregistered.
        /// </summary>
        protected virtual void OnDestroy()
        {
            TearDownFayeActionSubscriptions();
            TearDownActionsSubscriptions();
            ActionsModel.PurgeQueue();
            ActionsModel.UnregisterScreenPresenter(this);
        }

        protected virtual void SetupActionsSubscriptions() {}

        protected virtual void TearDownActionsSubscriptions() {}

        private void SetupFayeActionSubscriptions()
        {
            // The handler runs with the current value when it is attached, so a CRM or bonus
            // already present at Awake is queued at once, not only on a later change.
            CrmModel.Crm.AddListenerAndCallIt(CreateShowCrmAction);
            // All three bonus properties share one handler because each yields an IManualBonus.
            BonusModel.ManualOtherBonus.AddListenerAndCallIt(CreateShowManualBonusAction); 
            BonusModel.ManualVipWeeklyBonus.AddListenerAndCallIt(CreateShowManualBonusAction);
            BonusModel.ManualVipDiscretionaryBonus.AddListenerAndCallIt(CreateShowManualBonusAction);
        }

        private void TearDownFayeActionSubscriptions()
        {
            // Removal must name the same handlers that setup attached, or the model keeps calling
            // this destroyed presenter.
            CrmModel.Crm.OnChange -= CreateShowCrmAction;
            BonusModel.ManualOtherBonus.OnChange -= CreateShowManualBonusAction;
            BonusModel.ManualVipWeeklyBonus.OnChange -= CreateShowManualBonusAction;
            BonusModel.ManualVipDiscretionaryBonus.OnChange -= CreateShowManualBonusAction;
        }

        protected virtual void CreateShowCrmAction(Crm crm)
        {
            // Invalid CRMs are dropped. For a valid one, the payload is taken from CrmModel, not
            // built from the argument.
            if (CrmModel.IsValidCrm(crm))
            {
                ActionsModel.AddAction(new ShowCrmAction(CrmModel.GetCrmPayload()));
            }
        }

        private void CreateShowManualBonusAction(CoreData.IManualBonus manualBonus)
        {
            // A null bonus or an amount of zero or less queues nothing. For example, Amount 0 is
            // ignored and Amount 500 queues a popup action.
            if (manualBonus != null && manualBonus.Amount > 0)
            {
                // GotoManualBonus is passed as the callback, so the action decides when the popup
                // trigger is dispatched.
                ActionsModel.AddAction(new ShowManualBonusAction(manualBonus, GotoManualBonus));
            }
        }

        private void GotoManualBonus(CoreData.IManualBonus manualBonus)
        {
            Dispatcher.Dispatch<Triggers>(Triggers.ToManualBonusPopup, manualBonus);
        }

        /// <summary>
        /// Queues the action and remembers it, so it is cancelled if the state is entered again
        /// before it completes.
        /// </summary>
        protected void AddEnterStateAction(IAction action)
        {
            ActionsModel.AddAction(action);
            _activeEnterStateActions.Add(action);
        }

        /// <summary>
        /// Order matters: registration comes first so actions can reach this presenter, then stale
        /// actions are cancelled before new ones are created. Reversing the last two steps would
        /// cancel the fresh actions.
        /// </summary>
        public virtual void OnEnterState()
        {
            ActionsModel.RegisterScreenPresenter(this);
            ClearEnterStateActions();
            CreateEnterStateActions();
        }

        private void ClearEnterStateActions()
        {
            // Each tracked action is cancelled, whether or not it has already run, and the list is
            // then emptied.
            foreach(IAction action in _activeEnterStateActions)
            {
                action.Cancel();
            }
            _activeEnterStateActions.Clear();
        }

        protected abstract void CreateEnterStateActions();

        public abstract void OnExitState();

        /// <summary>
        /// These explicit members only forward to the protected PresenterBehaviour calls, which
        /// lets actions drive navigation without access to the presenter's other members.
        /// </summary>
        void IBaseScreenPresenter.EnterStateFromAction(Triggers trigger, object payload)
        {
            Dispatch(trigger, payload);
        }

        void IBaseScreenPresenter.EnterGateFromAction(Triggers trigger, Triggers nextTrigger, object payload, Triggers? overrideExitGateTrigger)
        {
            EnterGate(trigger, nextTrigger, payload, overrideExitGateTrigger);
        }

        void IBaseScreenPresenter.Back()
        {
            Back<Triggers>();
        }

        void IBaseScreenPresenter.ThrowErrorFromAction(Error error, bool recordExceptionInNewRelic)
        {
            ThrowError(error, recordExceptionInNewRelic);
        }
    }
}
