/*
 * Stores a currency code and an amount converted from decimal to single precision, which may round
 * it.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Purchasables.Impl {
	internal class Price : IPrice {
		public Single Amount { get; private set; }

		public string Currency { get; private set; }

		public Price(string currency, Decimal amount) {
			Currency = currency;
			Amount = Convert.ToSingle(amount);
		}
	}
}
