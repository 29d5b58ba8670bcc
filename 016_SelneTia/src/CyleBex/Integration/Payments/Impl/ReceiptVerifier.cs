/*
 * Sends store receipts to the Atlas backend for verification and returns a promise that is settled
 * when the call completes. New purchases go through CreatePayment, and resumed purchases go
 * through ProcessUnconsumedPayment. Both paths share the same early-failure checks, provider
 * mapping, timestamp format and error translation. When product metadata is supplied, its internal
 * product, catalog and offer ids replace the store's values in the request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Payments;

namespace SelneTia.CyleBex.Integration.Payments.Impl
{
    class ReceiptVerifier : IReceiptVerifier
    {
        readonly IAtlas _atlas;
        readonly IFileManager _fileManager;
        readonly Platform _platform;
        readonly IDeferredCallFactory _deferredCallFactory;
        readonly string PAYMENTS_LEDGER = "PaymentsLedger";

        /// <summary>
        /// When set, both verify methods fail every call without contacting the backend.
        /// </summary>
        public bool ShouldPreventVerification = false;

        public ReceiptVerifier(IAtlas atlas, Platform platform, IDeferredCallFactory deferredCallFactory)
        {
            _atlas = atlas;
            _platform = platform;
            _deferredCallFactory = deferredCallFactory;
        }

		public IPromise<IPaymentTransaction> VerifyTransaction(IAppStoreTransaction transaction, IProductMetadata metadata = null) 
		{
			Promise<IPaymentTransaction> outcome = new Promise<IPaymentTransaction>();

            if (ShouldPreventVerification)
            {
                // The failure is scheduled 10 ms later instead of reported now, so it arrives
                // after the promise has been returned to the caller.
                _deferredCallFactory.Execute(TimeSpan.FromMilliseconds(10.0d), delegate
                {
                    outcome.ReportFail(new PaymentException(PaymentError.UnknownError, "DEBUG - Prevent verification active."));
                });
                return outcome;
            }

            // if the signature is missing and we are on Android report failure and exit
            if(string.IsNullOrEmpty(transaction.ReceiptSignature) && _platform == Platform.Android) {
                _deferredCallFactory.Execute(TimeSpan.FromMilliseconds(10.0d), delegate
                {
                    outcome.ReportFail(new PaymentException(PaymentError.UnknownError, "Missing Signature"));
                });
                return outcome;
            }

			CreatePaymentRequest request = new CreatePaymentRequest()
			{
				Amount        = Convert.ToSingle(transaction.Product.LocalizedPrice),
				CatalogId     = metadata == null ? string.Empty : metadata.CatalogId,
				Currency      = transaction.Product.LocalizedCurrencyCode,
				ProductId     = metadata == null ? transaction.Product.ProductId : metadata.InternalProductId,
				Provider      = GetPaymentsProvider(transaction),
				ReceiptData   = transaction.Receipt,
				Ref           = metadata == null ? string.Empty : metadata.OfferId,				
				TransactionId = transaction.TransactionId,
                ReceiptSignature = transaction.ReceiptSignature,
                PurchasedAt   = UtcNowIso8061
            }; 

			_atlas.CreatePayment(request).Then(delegate(IPaymentCreatedData data) 
			{
				Log.Debug(this, "Payment verified {0}", request.ProductId);
				outcome.Dispatch(data.Payment);
			}).Fail(delegate(Exception ex) 
			{
				Log.Debug(this, "Payment verification failed {0}", ex);
				OnVerificationFailed(ex, outcome, transaction.TransactionId);
			});
				
			return outcome;
        }

        public IPromise<IEnumerable<IPaymentTransaction>> VerifyResumedTransaction(IAppStoreTransaction transaction, IProductMetadata metadata = null)
        {
            Promise<IEnumerable<IPaymentTransaction>> outcome = new Promise<IEnumerable<IPaymentTransaction>>();

            if (ShouldPreventVerification)
            {
                _deferredCallFactory.Execute(TimeSpan.FromMilliseconds(10.0d), delegate
                {
                    outcome.ReportFail(new PaymentException(PaymentError.UnknownError, "DEBUG - Prevent verification active."));
                });
                return outcome;
            }

            // if the signature is missing and we are on Android report failure and exit
            if (string.IsNullOrEmpty(transaction.ReceiptSignature) && _platform == Platform.Android)
            {
                _deferredCallFactory.Execute(TimeSpan.FromMilliseconds(10.0d), delegate
                {
                    outcome.ReportFail(new PaymentException(PaymentError.UnknownError, "Missing Signature"));
                });
                return outcome;
            }

            // Exceptions thrown while building or sending the request are routed into the same
            // failure translation as asynchronous failures, so the caller sees them through the
            // promise.
            try
			{
                    _atlas.ProcessUnconsumedPayment(new ConsumePaymentRequest()
					{
						ProductId      = metadata == null ? transaction.Product.ProductId : metadata.InternalProductId,
						Provider       = GetPaymentsProvider(transaction),
						ReceiptData    = transaction.Receipt,
						TransactionId  = transaction.TransactionId,
						ReceiptSignature = transaction.ReceiptSignature,
						PurchasedAt = UtcNowIso8061,
						// identifiers
						CurrencyCode = transaction.Product.LocalizedCurrencyCode,
						OfferId = metadata == null ? null : metadata.OfferId,
						CatalogId = metadata == null ? null : metadata.CatalogId,
					}).Then(delegate(IPaymentsConsumedData data)
					{
						Log.Debug(this, "Payment resumed {0}", transaction.TransactionId);
						outcome.Dispatch(data.Payments);
					}).Fail(delegate(Exception ex) 
					{
						Log.Debug(this, "Payment resumed failed {0}", transaction.TransactionId);
						OnVerificationFailed(ex, outcome, transaction.TransactionId);
					});				
			}
			catch(Exception ex)
			{
				OnVerificationFailed(ex, outcome, transaction.TransactionId);
			}

            return outcome;
		}

		/// <summary>
		/// Any receipt provider outside the three mapped cases is sent as PaymentsProvider.Unknown.
		/// </summary>
		PaymentsProvider GetPaymentsProvider(IAppStoreTransaction transaction)
		{
			PaymentsProvider provider = PaymentsProvider.Unknown;

			switch(transaction.ReceiptProvider)
			{
				case ReceiptProvider.AppStore:  provider = PaymentsProvider.AppStore; 	break;
				case ReceiptProvider.GooglePlay:provider = PaymentsProvider.GooglePlay;   break;
				case ReceiptProvider.Amazon:    provider = PaymentsProvider.Amazon;    	break;
			}

			return provider;
		}

		static string UtcNowIso8061
		{
			get
			{
				// The sortable pattern gives year-month-day, a literal T, and
				// hours:minutes:seconds with no fractional seconds or zone suffix; the value is
				// UTC even though the text does not say so.
				return DateTime.UtcNow.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern);
			}
		}

		/// <summary>
		/// Only an Atlas error of TransactionVerificationFailed becomes a
		/// ReceiptVerificationException. Every other exception, including non-Atlas ones, is
		/// wrapped in a PaymentVerificationException that carries the transaction id.
		/// </summary>
		void OnVerificationFailed(Exception exception, IBasePromise outcome, string transactionId)
		{
			AtlasException exAtlas = exception as AtlasException;

			if (exAtlas != null &&
				exAtlas.Error == AtlasError.TransactionVerificationFailed)
			{
				outcome.ReportFail(new ReceiptVerificationException(exAtlas));
			}
			else
			{
                outcome.ReportFail(new PaymentVerificationException(exception, transactionId));
			}
		}

    }
}
