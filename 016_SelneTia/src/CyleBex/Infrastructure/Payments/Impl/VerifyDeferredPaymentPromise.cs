using System.Collections;
using System.Collections.Generic;

using UnityEngine.Purchasing;

using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Infrastructure.Payments.Impl {
	internal class VerifyDeferredPaymentPromise : Promise<ICollection<IPaymentTransaction>, ICollection<IAppStoreProduct>, bool>, IResumeResult{
		
		readonly List<IPaymentTransaction> _delivered = new List<IPaymentTransaction>();
		readonly List<IAppStoreProduct> _pending = new List<IAppStoreProduct>();
		/// <summary>
		/// Transactions returned by the verifier, keyed by transaction id. One verification can
		/// return several, so later queue entries may be closed from here without another server
		/// call.
		/// </summary>
		readonly Dictionary<string, IPaymentTransaction> _payments = new Dictionary<string, IPaymentTransaction>();
		
		readonly Queue<Product> _pendingQueue;
		readonly IReceiptVerifier _verifier;
		readonly IStoreController _storeController;
		IEnumerator _driver;
		
		public VerifyDeferredPaymentPromise(IStoreController storeController, IReceiptVerifier verifier, Queue<Product> pendingQueue){
			_pendingQueue = pendingQueue;
			_verifier = verifier;
			_storeController = storeController;
		}

		IEnumerator VerifyAction(){
			
			var loop = _pendingQueue.Count; // only loop current queue at call time. Additional items may be queued on as processing happens
			// A requeued product goes to the back, so with the count captured above each product
			// is tried at most once per run.
			while(loop > 0 && _pendingQueue.Count > 0){
				var product = _pendingQueue.Dequeue();
				
				if(_payments.ContainsKey(product.transactionID)){ // Transaction data is already here, no need to verify. 
					var payment = _payments[product.transactionID]; // Pull time!
					_payments.Remove(product.transactionID);
					_storeController.ConfirmPendingPurchase(product); // remove the transaction as an outstanding transaction
					_delivered.Add(payment); // add to outputs
				}
				else{ // Transaction is not know about 
					var transaction = new AppStoreTransaction(product, AppStore.UserId);
					// Only one verification is in flight at a time: the iterator pauses at the
					// yield below and the Finally callback resumes it.
					_verifier.VerifyResumedTransaction(transaction)
						.Then(transactions => {
							foreach(var t in transactions) // append to the record of known transactions
								_payments[t.TransactionId] = t;
							if(_payments.ContainsKey(product.transactionID)){ // if the transaction id is now in #payments, then a restore call found it
								var payment = _payments[product.transactionID]; // Verify time!
								_payments.Remove(product.transactionID);
								_storeController.ConfirmPendingPurchase(product); // remove the transaction as an outstanding transaction
								_delivered.Add(payment); // add to outputs
							}else{ // couldn't get the record of the transaction, its still pending
								Log.Info(this, "Unexpected transaction id {0}. Cannot close transaction.", product.transactionID);
								_pendingQueue.Enqueue(product);
								_pending.Add(transaction.Product);
							}
						})
						.Fail( (exception) => {
							// couldn't verify the transaction. its still pending
							Log.Info(this, "Unable to verify resumed transaction {0}", exception.Message);
							_pendingQueue.Enqueue(product);
							_pending.Add(transaction.Product);
						})
						.Finally( () => _driver.MoveNext()); // send back to the driver
					yield return null; // leave the processing until the main thing gets back to us
				}
				
				loop--;
			}
			// The flag is true when any product was requeued, or was queued by others during the
			// run.
			Dispatch(_delivered, _pending, _pendingQueue.Count > 0); // notify all listeners we've finish our delivery
		}
		
		public void Verify(){
			// A second call is ignored, even after the run has finished, so each instance verifies
			// only once.
			if(_driver != null)
				return;
			_driver = VerifyAction();
			_driver.MoveNext();
		}

		public IEnumerable<IPaymentTransaction> DeliveredReceipts{ get { return _delivered; } }
		public int NumberOfClosedUndeliveredReceipts{ get { return _pending.Count; } }
		public bool ArePurchasesPending { get { return _pendingQueue.Count > 0; } }
	}
}
