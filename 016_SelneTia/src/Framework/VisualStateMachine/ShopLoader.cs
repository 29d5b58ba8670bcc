/*
 * Decides what happens on entering the shop state. If the wallet is still initializing, a
 * ShopNotInitialized error is raised with ExitShop as its callback. If a CRM payload arrived
 * through OnInitializeState before entry, it is forwarded straight to PaymentBuyProduct. Otherwise
 * the wallet is initialized with the UI disabled, and on success the state machine moves to
 * resumption, the portrait shop or the regular shop. A failed initialization is logged and
 * reported as ShopNotAvaliable, which also exits.
 */
using SelneTia.JalraTo.Core;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.StateMachine;

namespace SelneTia.Framework.VisualStateMachine
{
    public class ShopLoader : PresenterBehaviour, IEnterStateHandler, IInitializeStateHandler<Tuple<string, ICatalogData, string>>
    {
        private Tuple<string, ICatalogData, string> _payloadFromCrm;

		private WalletModel WalletModel
		{
            get { return Locator.Get<WalletModel>(); }
		}
        
        private GameModel GameModel
		{
			get { return Locator.Get<GameModel>(); }
		}

		public void OnInitializeState(Tuple<string, ICatalogData, string> payload)
		{
			_payloadFromCrm = payload;
		}
        
        public void OnEnterState()
        {
            // Checked first, so a CRM payload is not forwarded while initialization is in
            // progress.
            if (WalletModel.IsInitializing)
            {
                ThrowError(PaymentError.ShopNotInitialized, ExitShop);
            }
            else if (_payloadFromCrm == null)
            {
                OpenShop();
            }
            else
            {
                Dispatch(StateMachineEvents.Triggers.PaymentBuyProduct, _payloadFromCrm);
            }
        }

        private void OpenShop()
        {
            // The UI stays disabled until the Initialize promise settles; the Finally handler
            // enables it again.
            ApplicationModel.DisableUI();

            WalletModel
                .Initialize()
                .Then(OnInitialize)
                .Finally(OnInitializeFinaly)
                .Fail(OnInitializeFail);
        }

        private void OnInitialize()
        {
            Dispatch(GetShopTrigger(), null);
        }

        private void OnInitializeFinaly()
        {
            ApplicationModel.EnableUI();
        }

        private void OnInitializeFail(System.Exception error)
        {
            var exception = error as AppStoreException;
            // Both branches raise the same ShopNotAvaliable error; only the logged reason differs,
            // taken from AppStoreException.Error or from the exception Message.
            if (exception != null)
            {
                Log.Warn(this, "ShopInitializeFailed (AppStoreException) with reason:" + exception.Error);
                OnShopErrorDispatch();
            }
            else
            {
                Log.Warn(this, "ShopInitializeFailed (Exception) with reason:" + error.Message);
                OnShopErrorDispatch();
            }
        }

        private StateMachineEvents.Triggers GetShopTrigger()
        {
            // Resumption outranks orientation: a pending resumption wins even in a portrait game,
            // and with neither condition ToShop is used.
            var shopTrigger = StateMachineEvents.Triggers.ToShop;

            if (WalletModel.IsResumptionRequired())
            {
                shopTrigger = StateMachineEvents.Triggers.PaymentResumption;
            }
            else if (GameModel.IsCurrentGameInPortraitMode)
            {
                shopTrigger = StateMachineEvents.Triggers.ToShopPortrait;
            }

            return shopTrigger;
        }

        private void OnShopErrorDispatch()
        {
            ThrowError(PaymentError.ShopNotAvaliable, ExitShop);
        }

        private void ExitShop()
        {
            Dispatch(StateMachineEvents.Triggers.ShopExit, null);
        }
    }
}
