/*
 * Immutable payment transaction built entirely from constructor arguments, with each property
 * returning its stored value unchanged. Nothing is derived or checked: AmountInCents is not
 * computed from Amount, so a caller passing 4.99 must also pass 499 itself.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Models.Payments.FakeTransations
{
    public class EditorFakePaymentTransaction : IPaymentTransaction
    {
        private readonly float _amount;
        private readonly string _currency;
        private readonly bool _sandbox;
        private readonly string _transactionId;
        private readonly string _productId;
        private readonly bool _transactionWas;
        private readonly string _multiplierId;
        private readonly float _amountInCents;
        private readonly IEnumerable<IAward> _awards;

        /// <summary>
        /// All nine values, null references included, are stored exactly as passed.
        /// </summary>
        public EditorFakePaymentTransaction(float amount, string currency, bool sandbox, string transactionId, string productId, bool transactionWas, string multiplierId, float amountInCents, IEnumerable<IAward> awards)
        {
            _amount = amount;
            _currency = currency;
            _sandbox = sandbox;
            _transactionId = transactionId;
            _productId = productId;
            _transactionWas = transactionWas;
            _multiplierId = multiplierId;
            _amountInCents = amountInCents;
            _awards = awards;
        }

        public float Amount { get { return _amount; } }
        public string Currency{get { return _currency;}}
        public bool Sandbox{get { return _sandbox;}}
        public string TransactionId{get { return _transactionId;}}
        public string ProductId{get { return _productId;}}
        public bool TransactionWas{get { return _transactionWas;}}
        public string MultiplierId{get { return _multiplierId;}}
        public float AmountInCents{get { return _amountInCents;}}
        /// <summary>
        /// Returns the caller's sequence, not a copy, so changes to the underlying collection show
        /// through here.
        /// </summary>
        public IEnumerable<IAward> Awards{get { return _awards;}}
    }
}
