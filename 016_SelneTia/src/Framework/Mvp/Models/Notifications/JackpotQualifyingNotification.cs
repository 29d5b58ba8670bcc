/*
 * Carries a jackpot, total bet, qualifying flag and game under the Unique policy, and derives the
 * per-line bet from the total bet.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.Framework.Mvp.Models.Notifications
{
	public class JackpotQualifyingNotification : INotification
	{
		public JackpotQualifyingNotification(IJackpotGameDecorator jackpot, long totalBet, bool isQualifying, IGameConfiguration game)
		{
			PolicyType = PolicyTypes.Unique;

			Jackpot = jackpot;
			TotalBet = totalBet;
			IsQualifying = isQualifying;
			Game = game;
		}

        public System.Enum PolicyType { get; protected set; }

		public IJackpotGameDecorator Jackpot { get; protected set; }

		public long TotalBet { get; protected set; }

		public bool IsQualifying { get; protected set; }

		public IGameConfiguration Game { get; protected set; }

		public long LineBet
		{
			get
			{
				// Example: a total bet of 500 with BetMultiplier 25 gives 20; integer division
				// drops any remainder, and with no multiplier the total bet is returned.
				return Game.BetMultiplier != null ? TotalBet / (int)Game.BetMultiplier : TotalBet;
			}
		}
	}
}
