/*
 * Carries a jackpot, a line bet and a game under the Unique policy; the line bet is passed in
 * directly rather than derived from a total bet.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.Framework.Mvp.Models.Notifications
{
	public class JackpotScalableNotification : INotification
	{
		public JackpotScalableNotification(IJackpotGameDecorator jackpot, long lineBet, IGameConfiguration game)
		{
			PolicyType = PolicyTypes.Unique;

			Jackpot = jackpot;
			LineBet = lineBet;
			Game = game;
		}

        public System.Enum PolicyType { get; protected set; }

		public IJackpotGameDecorator Jackpot { get; protected set; }

		public long LineBet { get; protected set; }

		public IGameConfiguration Game { get; protected set; }
	}
}
