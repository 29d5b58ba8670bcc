using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Impl
{
	/// <summary>
	/// The jackpots model over the context's jackpots service: the jackpot of each game, the
	/// jackpot of the game being played and the player's pending wins, by win type.
	/// </summary>
	public interface IJackpotsModel : IModel
	{
		event Action JackpotsUpdated;

		float JackpotsLoadDisplayInterval { get; }
		float JackpotsLoadServerInterval { get; }

		IPromise InitializeJackpots();

		bool TryGetJackpotGame(IGameConfiguration game, out IJackpotGameDecorator jackpot);
		IJackpotGameDecorator GetJackpotGame(IGameConfiguration game);
		bool TryGetInGameJackpotTiers(IGameConfiguration game, long totalBet, out IEnumerable<IJackpotTierDecorator> tiers);

		void StartGame(IGameConfiguration game, IBetConfiguration bet);
		bool CurrentBetChanged(IGameConfiguration game, IBetConfiguration bet);
		void StopGame();
		IPromise TriggerInGameJackpotWin(Elrorex.Gdk.Payload.JackpotTriggeredPayload payload);

		bool HasJackpotWins<T>() where T : IJackpotWin;
		ICollection<T> GetJackpotWins<T>() where T : IJackpotWin;
		long GetJackpotWinsTotal<T>() where T : IJackpotWin;
		IPromise CollectJackpotWins<T>() where T : IJackpotWin;
		void ConsumeJackpotWins<T>() where T : IJackpotWin;
		IPromise CollectAndConsumeJackpotWins<T>() where T : IJackpotWin;
		bool TryGetAssetBundlesForWin(IJackpotWin win, out IEnumerable<string> bundles);
	}
}
