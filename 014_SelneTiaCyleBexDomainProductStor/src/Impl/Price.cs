/*
 * Immutable price value holding a currency code and an amount, with the decimal amount stored as a
 * float through Convert.ToSingle.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.ProductStore.Impl
{
    internal class Price : IPrice
    {
        public Price(string currency, decimal amount)
        {
            Currency = currency;
            Amount = Convert.ToSingle(amount);
        }

        public float Amount { get; private set; }

        public string Currency { get; private set; }
    }
}
