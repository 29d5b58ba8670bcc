using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp.Environment;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Tests.Framework;
using UnityEngine;
using UnityEngine.Core;
using Xunit;
using ErrorModel = SelneTia.Framework.Mvp.Models.Messages.ErrorModel;

namespace SelneTia.Tests.Presenters
{
	/// <summary>
	/// The purchase-complete screen's presenter on the wallet model as ApplicationModelLocator makes
	/// it, fed with the server's consumed-payments reply.
	/// </summary>
	[Collection("Engine")]
	public class PaymentCompletePresenterTests : IDisposable
	{
		/// <summary>
		/// The program's locator with the models this screen reads, made as its CreateModels makes them.
		/// </summary>
		private class Locator : ApplicationModelLocator
		{
			protected override void CreateModels()
			{
				var dataRouter = new DataRouterWrapper(GetCoreTechComponent<DataRouterComponent>());
				var errorModel = new ErrorModel(this, dataRouter);
				AddModel(errorModel);
				AddModel(new WalletModel(new EnvironmentFlags(), this, dataRouter, errorModel));
			}
		}

		private class Resume : IResumeResult
		{
			public IEnumerable<IPaymentTransaction> DeliveredReceipts { get; set; }
			public int NumberOfClosedUndeliveredReceipts { get; set; }
			public bool ArePurchasesPending { get; set; }
		}

		private readonly Locator _locator;
		private readonly DataRouterComponent _router;
		private readonly PaymentCompletePresenter _presenter;

		public PaymentCompletePresenterTests()
		{
			Engine.Reset();
			ProcessStatics.Forget();
			_locator = new GameObject("Models").AddComponent<Locator>();
			_locator.SetCoreTechContext(Statics.NoContext);
			var coreTech = new GameObject("CoreTech");
			coreTech.transform.SetParent(_locator.transform);
			_router = coreTech.AddComponent<DataRouterComponent>();
			_presenter = new GameObject("PaymentComplete").AddComponent<PaymentCompletePresenter>();
		}

		public void Dispose()
		{
			Engine.Reset();
			ProcessStatics.Forget();
		}

		private static IPaymentsConsumedData Consumed(string json)
		{
			ParseException ex;
			var reply = Factory<IPaymentsConsumedData>.Deserialize(json, out ex);
			Assert.True(ex == null, ex == null ? null : ex.ToString());
			return reply;
		}

		[Fact]
		public void ShowsTheBalanceThePurchaseBrings_AndAResumeCountsOnlyReceiptsNotYetAwarded()
		{
			var wallet = _locator.Get<WalletModel>();
			_router.Publish(Consumed("{\"user\": {\"balance\": 1000}}").User);
			wallet.SynchronizeDisplayBalance();
			int updates = 0;
			_presenter.OnPaymentTransactionUpdate += () => updates++;

			var purchase = Consumed("{\"user\": {\"balance\": 1500}, \"payment\": {\"amount\": 500, \"transaction_id\": \"t1\"}}");
			_router.Publish(purchase.User);
			_presenter.OnInitializeState(purchase.Payments.Single());

			// The screen counts the coins up from the balance still shown to the one after the purchase.
			Assert.Equal(1, updates);
			Assert.Equal(1000, _presenter.DisplayBalance);
			Assert.Equal(500, _presenter.PurchasedCoins);
			Assert.Equal(1500, _presenter.NewBalance);

			// A resumed session's receipts: the one the server had already awarded adds nothing.
			var resumed = Consumed("{\"payments\": [{\"amount\": 200, \"transaction_was\": false}, {\"amount\": 300, \"transaction_was\": true}]}");
			_presenter.OnInitializeState(new Resume { DeliveredReceipts = resumed.Payments });
			Assert.Equal(2, updates);
			Assert.Equal(200, _presenter.PurchasedCoins);
			Assert.Equal(1200, _presenter.NewBalance);
		}
	}
}
