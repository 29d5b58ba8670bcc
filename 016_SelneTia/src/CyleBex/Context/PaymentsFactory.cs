/*
 * Builds the payments service and wires app store events to analytics and to an A/B test that
 * reports unfinished transactions. CreateService stores the analytics and New Relic services in
 * static fields for the handlers, subscribes to A/B test data, and hands PaymentsService
 * CreateAppStore as the delegate for getting a store. Each store event becomes one analytics
 * event, and recovered purchases are also passed back to the payments service. When the test is
 * switched on, a TransactionReporter's unfinished transactions go to New Relic.
 */
using System;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Purchasables.Impl;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Async.Impl;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.CyleBex.Integration.NewRelic;
using UnityEngine;
using SelneTia.CyleBex.Integration.Payments;
using SelneTia.CyleBex.Integration.Payments.Impl;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.Analytics;
using Factory = SelneTia.CyleBex.Infrastructure.Payments.Factory;


namespace SelneTia.CyleBex.Context
{
	internal class PaymentsFactory
	{
		private static INewRelicService _newRelic;
		private static PaymentsService _payments;
		private static IAnalyticsEventService _analytics;
		private static TransactionReporter _reporter;
		private const string AbTestName = "unity_iap_experiment";

		public static IPaymentsService CreateService(IAtlasService atlas, IDataRouterService router, IApplicationContext appContext, IFileManager fileManager, INewRelicService newRelic, IAnalyticsEventService analytics, IAppStoreLogger appStoreLogger)
		{
			_newRelic = newRelic;
			_analytics = analytics;
			router.Subscribe<IEnumerable<IAbTest>>(OnAbTestingConfig);
			
			Store model = new Store ();
			ReceiptVerifier verifier = new ReceiptVerifier (atlas, appContext.Platform, new DeferredCallFactory());
			_payments = new PaymentsService (model, atlas, router, analytics, CreateAppStore, fileManager, verifier, appStoreLogger, false);
			return _payments;
		}

		private static IAppStore CreateAppStore (IReceiptVerifier receiptVerifier, IAppStoreLogger appStoreLogger)
		{
			// A store that already exists is returned as is, so the handlers below are attached
			// only once; if creation yields null, null is returned with no handlers and the next
			// call tries again.
			if (Factory.AppStore != null)
				return Factory.AppStore;
			
			Factory.CreateAppStore (receiptVerifier, appStoreLogger);
			
			if (Factory.AppStore == null)
				return null;
			
			Factory.AppStore.PaymentDeferred += (productId) =>
				{
					_analytics.SendAnalyticsEvent("payment_deferred", "product", productId);
			};

			Factory.AppStore.PaymentRecovered += (ids) =>
				{ 
					// Joins the ids into a bracketed list: ids a and b give "[a", then "[a, b",
					// then "[a, b]"; no ids give "[]".
					string result = null;
					foreach(var id in ids)
					{
						if(string.IsNullOrEmpty(result))
							result = "[" + id;
						else
							result = result + ", " + id;
					}
					if(string.IsNullOrEmpty(result))
						result = "[]";
					else
						result = result + "]";
					_analytics.SendAnalyticsEvent("payment_recovered", "product", result);
					_payments.OnReportedRecoveredPurchases(ids);
				};
			Factory.AppStore.PaymentComplete += (productId) =>
				{
					_analytics.SendAnalyticsEvent("payment_completed", "product", productId);
			};

			Factory.AppStore.PaymentCancelled += (productId) =>
				{
					_analytics.SendAnalyticsEvent("payment_cancelled", "product", productId);
			};

			Factory.AppStore.PaymentPending += (productId) =>
				{
					_analytics.SendAnalyticsEvent("payment_pending", "product", productId);
			};

			Factory.AppStore.PaymentFailed += (productId) =>
				{
					_analytics.SendAnalyticsEvent("payment_failed", "product", productId);
			};

			Factory.AppStore.ResumptionCompleted += (count, closed, canceled) =>
				{
					// Doubled braces are literal braces in string.Format, so counts 3, 2 and 1
					// give { "numOpen" : 3, "numClose" : 2, "invalidCount" : 1 }.
					var value = string.Format("{{ \"numOpen\" : {0}, \"numClose\" : {1}, \"invalidCount\" : {2} }}", count, closed, canceled);
					_analytics.SendAnalyticsEvent("resumption_completed", "payment_resumption", value);
			};

			Factory.AppStore.ResumptionFailed += (count, closed, canceled) =>
				{
					var value = string.Format("{{ \"numOpen\" : {0}, \"numClose\" : {1}, \"invalidCount\" : {2} }}", count, closed, canceled);
					_analytics.SendAnalyticsEvent("resumption_failed", "payment_resumption", value);
			};

			Factory.AppStore.PaymentStarted += (productId) =>
				{
					_analytics.SendAnalyticsEvent("payment_started", "product", productId);
			};
	
			return Factory.AppStore;
		}

		private static void OnAbTestingConfig(IEnumerable<IAbTest> data)
		{
			var config = data.FirstOrDefault(args => args.ExperimentName == AbTestName);

			// The match is case-insensitive through ToLower; a missing experiment or any other
			// value takes the stop branch.
			if(config != null && config.Value.ToLower() == "on")
			{
				// The reporter is fetched and its event hooked only on the first switch-on, while
				// StartReporting runs on each configuration that says on.
				if(_reporter == null)
				{
					_reporter = CoreTechSingleton.GetMonoBehaviourSingletonObject<TransactionReporter>(true);
					_reporter.UnfinishedTransactions += ReportTransactions;
				}
				_reporter.StartReporting();
			}
			else
			{
				if(_reporter != null)
				{
					_reporter.StopReporting();
					_reporter.UnfinishedTransactions -= ReportTransactions;
				}
			}
		}
		
		private static void ReportTransactions(string jsonPayload)
		{
			// Each payload goes out as a New Relic event named after the experiment, under the
			// unfinished_transactions key.
			if(_newRelic != null)
			{
				_newRelic.RecordEvent(AbTestName, new Dictionary<string, object>() { { "unfinished_transactions", jsonPayload } });
			}
		}
	}
}
