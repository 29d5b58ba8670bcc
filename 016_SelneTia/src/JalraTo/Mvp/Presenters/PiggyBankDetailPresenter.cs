/*
 * Backs the piggy bank detail screen. It fills bindable texts for the balance, purchase button and
 * descriptions, tracks an excitement counter, and starts a purchase through the shop gate. The
 * payload from OnInitializeState chooses the entry path. Zero means payment is available, so entry
 * first updates the model and loads the catalog in a promise chain. Any other value means the
 * screen is shown after a payment, so it binds directly and passes the payload to OnLoaded.
 * Closing dispatches back to the game if one is running, otherwise to the lobby.
 */
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Views;
using System;
using System.Linq;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Core.Components.Payments;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Locale;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities;
using SelneTia.Cashman.Models.PiggyBank;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.Framework.Promises;
using SelneTia.Framework.Promises.Impl;
using UnityEngine;
using Error = SelneTia.Framework.Mvp.Models.Errors.Error;


namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class PiggyBankDetailPresenter : CashmanBasePresenterBehaviour, IInitializeStateHandler<long>, IEnterStateHandler, IExitStateHandler
    {
        public Action<long> OnLoaded;

        public Action<int> OnPiggyExitmentChanged;
        public Action OnPiggyExplosion;

        [SerializeField]
        private int _maxPigExcitementLevel = 3;

        private int _currentPiggyExitmentLevel;

        /// <summary>
        /// Each assignment raises OnPiggyExitmentChanged while the level is at most
        /// _maxPigExcitementLevel, and OnPiggyExplosion once it is above. With a maximum of 3,
        /// increments to 1, 2 and 3 raise a change, and the increment to 4 and every later one
        /// raise an explosion.
        /// </summary>
        public int CurrentPiggyExitmentLevel
        {
            get { return _currentPiggyExitmentLevel; }
            private set
            {
                _currentPiggyExitmentLevel = value;
                if (CurrentPiggyExitmentLevel <= _maxPigExcitementLevel)
                {
                    OnPiggyExitmentChanged.Call(CurrentPiggyExitmentLevel);
                }
                else
                {
                    OnPiggyExplosion.Call();
                }
            }
        }

        private int _currentPigLevel = -1;

        public int CurrentPigLevel
        {
            get
            {
                // A value of -1 marks "not yet computed". The level is derived once from the
                // progress state's numeric value minus 2 (a state of 3 gives level 1) and then
                // cached, even if the state changes later.
                if (_currentPigLevel == -1)
                {
                    int piggyState = (int)PiggyBankState.Value - 2;
                    _currentPigLevel = piggyState;
                }

                return _currentPigLevel;
            }
        }


        public void IncreasePiggyExcitment()
        {
            CurrentPiggyExitmentLevel++;
        }


      

        #region Bindable properties
        private readonly MutableBindableProperty<string> _currentPiggyBalance = new MutableBindableProperty<string>(string.Empty);
        private readonly MutableBindableProperty<string> _piggyBankPurchaseText = new MutableBindableProperty<string>(string.Empty);
        private readonly MutableBindableProperty<string> _descriptionText = new MutableBindableProperty<string>(string.Empty);
        private readonly MutableBindableProperty<string> _collectDescriptionText = new MutableBindableProperty<string>(string.Empty);

        public BindableProperty<string> DescriptionText { get { return _descriptionText; } }
        public BindableProperty<string> CollectDescriptionText { get { return _collectDescriptionText; } }
        public BindableProperty<string> PiggyBankPurchaseText { get { return _piggyBankPurchaseText; } }

        /// <summary>
        /// Defaults to true and is overwritten in OnInitializeState from the payload.
        /// </summary>
        private bool _paymentIsAvailable = true;
        public bool PaymentIsAvailable { get { return _paymentIsAvailable; } }

        public BindableProperty<string> CurrentPiggyBankBalance { get { return _currentPiggyBalance; } }
        #endregion

        #region Private Properties

        /// <summary>
        /// Fully qualified so the JalraTo locale model is resolved, since both imported Locale
        /// namespaces are in scope.
        /// </summary>
        private SelneTia.JalraTo.Mvp.Models.Locale.ICashmanLocaleModel LocaleModel { get { return Locator.Get<SelneTia.JalraTo.Mvp.Models.Locale.ICashmanLocaleModel>(); } }
        private ICashmanPiggyBankModel PiggyBankModel { get { return Locator.Get<ICashmanPiggyBankModel>(); } }
        private ICashmanWalletModel WalletModel { get { return Locator.Get<ICashmanWalletModel>(); } }
        private ICashmanGameModel GameModel { get { return Locator.Get<ICashmanGameModel>(); } }


        private bool HasPiggyBank { get { return PiggyBankModel.HasPiggyBank; } }
        private BindableProperty<IPiggyBank> PiggyBank { get { return PiggyBankModel.PiggyBank; } }
        private BindableProperty<PiggyBankProgressState> PiggyBankState { get { return PiggyBankModel.PiggyBankState; } }
        private ICatalogData PiggyBankCatalog { get { return PiggyBankModel.PiggyBankCatalog; } }

        private StateMachineEvents.Triggers BackTrigger { get { return GameModel.HasCurrentGame ? StateMachineEvents.Triggers.ToGame : StateMachineEvents.Triggers.ToLobby; } }
        #endregion

        /// <summary>
        /// Filled with the formatted product price by SetPiggyBankPurchaseText.
        /// </summary>
        private const string _piggyBankPurchaseTextTemplate = "BREAK FOR {0}";
        private IPromiseChain _promiseChain;
        private bool _piggyBankCatalogLoaded;
        private long _paylodFromPayment;
        private Core.Tuple<IProduct, ICatalog, string> _payloadPiggyBankPayment;
        private IProductCurrencyCodeSymbol _productCurrencyCodeSymbol;

        /// <summary>
        /// When true, it forces payment off on initialize and enter, and leaves the price text
        /// empty.
        /// </summary>
        private bool _debugAfterPaymentUseOnlyOnEditorToTest = false;

        #region IInitializeState

        public void OnInitializeState(long payloadFromPayment)
        {
            _paylodFromPayment = payloadFromPayment;
            // Only zero counts as "payment available". Any other payload is treated as a return
            // from a payment.
            _paymentIsAvailable = _paylodFromPayment == 0;

            if (_debugAfterPaymentUseOnlyOnEditorToTest)
            {
                _paymentIsAvailable = false;
            }
        }

        #endregion

        #region IEnterState

        public void OnEnterState()
        {
            if (_debugAfterPaymentUseOnlyOnEditorToTest)
            {
                _paymentIsAvailable = false;
            }
            _productCurrencyCodeSymbol = new ProductCurrencyCodeSymbol(WalletModel);

            if (_paymentIsAvailable)
                UpdatePiggyBank();
            else
            {
                // Catalog should be loaded since PiggyBankModel.HasPiggyBank==true 
                PiggyBank.AddListenerAndCallIt(OnPiggyBankUpdate);
                OnLoaded.Call(_paylodFromPayment);
            }
        }

        public void SynchronizePiggyBank()
        {
            // Closes whether the model update succeeds or fails.
            PiggyBankModel.Update().Finally(OnClose);
        }

        private void UpdatePiggyBank()
        {
            // Reset before the chain starts. If the model update fails first, the flag stays false
            // and the finally step reports a catalog error.
            _piggyBankCatalogLoaded = false;
            _promiseChain = new PromiseChain();

            // The chain runs the model update, then the catalog load. OnPromiseChainFinally then
            // decides from the flag whether to bind or report an error.
            _promiseChain.
                Chain(PiggyBankModel.Update).
                Chain(LoadPiggyBankCatalogue).
                Finally(OnPromiseChainFinally);

            _promiseChain.Do();
        }

        private SelneTia.CyleBex.Core.Promises.IPromise LoadPiggyBankCatalogue()
        {
            // Wraps the wallet's catalog load in a promise so it can be chained, recording success
            // in _piggyBankCatalogLoaded.
            Promise outcome = new Promise();

            WalletModel.LoadCatalog(PiggyBankCatalog).Then(() =>
            {
                _piggyBankCatalogLoaded = true;
                outcome.Dispatch();
            }).Fail(error =>
            {
                _piggyBankCatalogLoaded = false;
                outcome.ReportFail(error);
            });

            return outcome;
        }

        private void OnPromiseChainFinally()
        {
            if (_piggyBankCatalogLoaded)
            {
                PiggyBank.AddListenerAndCallIt(OnPiggyBankUpdate);
                OnLoaded.Call(_paylodFromPayment);
            }
            else
            {
                // Shows a catalog-load error whose callback closes the screen.
                ThrowError(PaymentError.LoadCatalog.WithCallBack(OnClose), true);
            }
        }

        public override void OnExitState()
        {
            base.OnExitState();
            PiggyBank.FlushListeners();

            if (HasPiggyBank)
            {
                // Logs using the id of the first catalog, and only while a piggy bank exists.
                AnalyticsModel.LogCatalogClosed(PiggyBankCatalog.Catalogs.First().CatalogId);
            }
        }
        #endregion

        private void OnPiggyBankUpdate(IPiggyBank piggyBank)
        {
            // The argument is not used; values are read from PiggyBank.Value instead.
            if (HasPiggyBank)
            {
                // "N0" rounds to a whole number with group separators for the current culture; for
                // example 1234567.4 becomes "1,234,567" under an English culture.
                string piggyBalance = PiggyBank.Value.CurrentBalance.ToString("N0");
                _currentPiggyBalance.Value = piggyBalance;

                // The piggy bank product is taken as the first product of the first catalog.
                ICatalog catalog = PiggyBankCatalog.Catalogs.First();
                IProduct piggyBankProduct = catalog.Products.First();
                UpdatePiggyBankTexts(piggyBankProduct);
            }
        }

        private void UpdatePiggyBankTexts(IProduct piggyBankProduct)
        {
            SetPiggyBankPurchaseText(GetPiggyBankProductPriceText(piggyBankProduct));
            _descriptionText.Value = PiggyBank.Value.DisplayText;
            _collectDescriptionText.Value = LocaleModel.Translate(TranslationKeys.PIGGY_BANK_COLLECT_DESCRIPTION.ToString());
        }

        private string GetPiggyBankProductPriceText(IProduct piggyBankProduct)
        {
            string priceText = string.Empty;
            if (_debugAfterPaymentUseOnlyOnEditorToTest == false)
            {
                priceText = _productCurrencyCodeSymbol.GetProductPriceText(piggyBankProduct);
            }

            return priceText;
        }

        private void SetPiggyBankPurchaseText(string productPriceText)
        {
            // For example, a price text of "$4.99" yields "BREAK FOR $4.99".
            _piggyBankPurchaseText.Value = string.Format(_piggyBankPurchaseTextTemplate, productPriceText);
        }

        public void SyncronizeBalance()
        {
            WalletModel.SynchronizeDisplayBalance();
        }

        public void BuyProduct()
        {
            // Packs the first product, the catalog and the feature identifier into the tuple type
            // that ShopLoader takes as its payload. A non-null payload there goes straight to
            // PaymentBuyProduct.
            _payloadPiggyBankPayment = Core.Tuple.Create(PiggyBankCatalog.Catalogs.First().Products.First(), PiggyBankCatalog.Catalog, PiggyBankModel.PiggyBankFeatureIdentifier);
            EnterGate(StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.ToShop, _payloadPiggyBankPayment);
        }

        public void OnClose()
        {
            Dispatch(BackTrigger);
        }
    }
}
