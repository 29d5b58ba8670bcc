/*
 * Holds one typed payload for a recurring reward. The parser passed in by RecurringReward.Create
 * runs in ParseItem, after the base Read has set the shared fields.
 */
using CodeTitans.JSon;
using System;

namespace SelneTia.CyleBex.DataContracts {
    class RecurringReward<T> : RecurringReward, IRecurringReward<T>, IRecurringReward
    {
        readonly Func<IJSonObject, T> _parser;

        public RecurringReward( Func<IJSonObject, T> parser )
        {
            _parser = parser;
        }

        public T Value { get; protected set; }

        protected override void ParseItem(IJSonObject input)
        {
            Value = _parser(input);
        }
    }
}
