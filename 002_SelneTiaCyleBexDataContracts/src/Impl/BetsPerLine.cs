/*
 * Reads one bet-per-line set: a required id and an optional list of integer bets.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class BetsPerLine : IBetsPerLine, IJSonReadable
    {
        private const string BetsPerLineKey = "betsPerLine";
        private const string IdKey = "id";

        public IEnumerable<int> Bets { get; private set; }
        public int id { get; private set; }

        public void Read(IJSonObject input)
        {
            id = input[IdKey].Int32Value;

            var bpl = new List<int>();

            // A missing or non-array betsPerLine yields an empty Bets list, never null.
            if (input.Contains(BetsPerLineKey) && input[BetsPerLineKey].IsArray)
            {
                foreach (var each in input[BetsPerLineKey].ArrayItems)
                {
                    bpl.Add(each.Int32Value);
                }
            }

            Bets = bpl;
        }
    }
}
