/*
 * On entering its state, tells the CRM model that the pending CRM was clicked. Once that resolves,
 * it acts on the target: a game-unlock allocated item restarts the application, and a coins target
 * resynchronises the displayed wallet balance. Every case except the restart dispatches Back. The
 * continuation is created through Lambda, and OnDestroy invalidates the lambdas.
 */
namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Framework.StateMachine;
    using Models;
    using Models.Games;

    public class AllocatingItemPresenter : PresenterBehaviour, IEnterStateHandler
    {
        private CrmModel CrmModel
        {
            get { return Locator.Get<CrmModel>(); }
        }

        private GameModel GameModel
        {
            get { return Locator.Get<GameModel>(); }
        }

        private WalletModel WalletModel
        {
            get { return Locator.Get<WalletModel>(); }
        }

        public void OnEnterState()
        {
            this.CrmModel
                .ClickCrm()
                .Then(Lambda(this.ClickCrmThen));
        }

        private void ClickCrmThen()
        {
            if (this.IsGameAllocatedItem())
            {
                // Returns here so Back is not dispatched after a restart.
                this.ApplicationModel.RestartApplication();
                return;
            }

            if (this.IsCoinsTarget())
            {
                this.WalletModel.SynchronizeDisplayBalance();
            }

            this.Dispatch(StateMachineEvents.Triggers.Back);
        }

        private void OnDestroy()
        {
            this.InvalidateLambdas();
        }

        private bool IsCoinsTarget()
        {
            return this.CrmModel.HasPendingCrm && this.CrmModel.GetCurrentCrmTarget() is ICrmCoinsTarget;
        }

        private bool IsGameAllocatedItem()
        {
            // The type test comes first, so the typed getter is reached only when the target is an
            // ICrmAllocatedItemTarget. Both checks read the target after ClickCrm has resolved.
            return this.CrmModel.HasPendingCrm
                && this.CrmModel.GetCurrentCrmTarget() is ICrmAllocatedItemTarget
                && this.CrmModel.GetCurrentCrmTarget<ICrmAllocatedItemTarget>().AllocatedItem.ItemType == AllocatedItemType.GameUnlock;
        }
    }
}
