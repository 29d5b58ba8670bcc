/*
 * Reads error data, then three optional parts: the jackpot statuses, the jackpot wins and the
 * player. All statuses share one timestamp parsed from the outer object. Each win goes through
 * JackpotWin.Create, which picks the subclass from the type field.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Jackpots.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotsWinData : ErrorableData, IJackpotsWinData
	{
		private const string JackpotsKey = "jackpots";
		private const string JackpotsWinsKey = "jackpots_wins";
		private const string JackpotsUserKey = "user";

        public IEnumerable<IJackpotStatus> Jackpots { get; private set; }

        public IEnumerable<IJackpotWin> JackpotWins { get; private set; }

        public IPlayer User { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);
            var timestamp = JackpotDataTimestampParser.GetTimestamp(input);
            var jackpots = new List<IJackpotStatus>();

            if (input.Contains(JackpotsKey))
            {
                foreach (IJSonObject item in input[JackpotsKey].ArrayItems)
                {
                    JackpotStatus jackpot = new JackpotStatus(timestamp);
                    jackpot.Read(item);
                    jackpots.Add(jackpot);
                }
            }
            Jackpots = jackpots;

            List<IJackpotWin> jackpotWins = new List<IJackpotWin>();

            if (input.Contains(JackpotsWinsKey))
            {
                foreach (IJSonObject item in input[JackpotsWinsKey].ArrayItems)
                {
                    // Null array items are skipped, and so are items Create rejects because their
                    // type is missing or unknown. JackpotWins can therefore hold fewer entries
                    // than the JSON array; for example, three items with one unknown type give two
                    // wins.
                    if (item != null)
                    {
                        IJackpotWin jackpotWin = JackpotWin.Create(item);
                        if (jackpotWin != null)
                        {
                            jackpotWins.Add(jackpotWin);
                        }
                    }
                }
            }

            // Unlike Jackpots, the wins list is exposed read-only.
            JackpotWins = jackpotWins.AsReadOnly();

            if (input.Contains(JackpotsUserKey))
            {
                Player player = new Player();
                player.Read(input[JackpotsUserKey]);
                User = player;
            }
		}
	}
}
