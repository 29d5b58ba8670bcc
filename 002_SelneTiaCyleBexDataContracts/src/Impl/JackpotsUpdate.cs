/*
 * Reads error data through the base Read, then turns each entry of the jackpots array into a
 * JackpotStatus. One timestamp is parsed from the outer object and shared by every status in the
 * update. A missing jackpots key gives an empty list, not null.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Jackpots.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotsUpdate : ErrorableData, IJackpotsUpdate
	{
		private const string JackpotsKey = "jackpots";

        public IEnumerable<IJackpotStatus> Jackpots { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);
            var timestamp = JackpotDataTimestampParser.GetTimestamp(input);
            var jackpotsUpdate = new List<IJackpotStatus>();

            if (input.Contains(JackpotsKey))
            {
                foreach (IJSonObject item in input[JackpotsKey].ArrayItems)
                {
                    JackpotStatus jackpot = new JackpotStatus(timestamp);
                    jackpot.Read(item);
                    jackpotsUpdate.Add(jackpot);
                }
            }

            Jackpots = jackpotsUpdate;
        }
	}
}
