using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Assets;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.ImageDownloader;
using SelneTia.Framework.Mvp.Models.Notifications;
using SelneTia.Framework.Promises.Impl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using IGameModel = SelneTia.Framework.Mvp.Models.Game.IGameModel;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Impl
{
	/// <summary>
	/// Owns the jackpot store and bet tracking for the current game, and turns bet changes and
	/// other players' wins into queued notifications.
	/// </summary>
	public class JackpotsModel : Model, IJackpotsModel
	{
		private JackpotStore _store;
		private bool _isSubscribedToPlayerJackpotWinReceived;
		/// <summary>
		/// long.MaxValue means no game has started. StopGame restores this value.
		/// </summary>
		private long _currentLineBet = long.MaxValue;
		private long _currentTotalBet = long.MaxValue;

		public JackpotsModel()
		{
		}

		public event Action JackpotsUpdated;
		public float JackpotsLoadDisplayInterval { get; private set; }

		public float JackpotsLoadServerInterval { get; private set; }

		/// <summary>
		/// Seconds added to the server interval, so displays refresh no faster than the data. For
		/// example, a 10 s server interval gives a 15 s display interval.
		/// </summary>
		public const float JackpotsLoadDisplayLatency = 5f;

		private void CreateStore()
		{
			_store = new JackpotStore();
			_store.Initialize(CoreTechContext.Jackpots);
			_store.JackpotsUpdated += OnJackpotsUpdated;
		}

		private void DisposeStore()
		{
			_store.JackpotsUpdated -= OnJackpotsUpdated;
			_store.Dispose();
			_store = null;
		}

		private void OnJackpotsUpdated()
		{
			if (JackpotsUpdated != null)
			{
				JackpotsUpdated();
			}
		}

		protected override void Initialize()
		{
			CreateStore();
			// The subscription to other players' wins and the store ticker both wait for init
			// data, because the interval comes from the server settings.
			CoreTechContext.Router.Subscribe<IInitData>(OnInitData);
		}

		public override void Reset()
		{
			// Pending wins are consumed before the store is rebuilt, so they are not kept into the
			// new session. The wins subscription is dropped too, and it returns on the next init
			// data.
			ConsumeAllWins();
			DisposeStore();
			CreateStore();
			UnsubscribeToPlayerJackpotWinReceived();
		}

		protected override void Dispose()
		{
			CoreTechContext.Router.Unsubscribe<IInitData>(OnInitData);
			DisposeStore();
		}

		private void OnOtherPlayerJackpotWin(IWinInfoNotification winInfo)
		{
			NotifyOtherPlayJackpotWin(winInfo);
		}

		private void OnInitData(IInitData data)
		{
			JackpotsLoadServerInterval = data.Settings.GameUpdates.Interval;
			JackpotsLoadDisplayInterval = JackpotsLoadServerInterval + JackpotsLoadDisplayLatency;
			SubscribeToPlayerJackpotWinReceived();
			// This must run after CreateStore, because Reset replaces the store and loses the old
			// interval until init data arrives again.
			_store.TickerInterval = JackpotsLoadDisplayInterval;
		}

		public IPromise InitializeJackpots()
		{
			var request = new GameUpdateRequest();
			request.Jackpots = true;
			return new PromiseWrapper<IGameUpdate>(CoreTechContext.Atlas.GameUpdateCall(request)).Then(OnGameUpdateCallComplete);
		}

		private void OnGameUpdateCallComplete()
		{
			CoreTechContext.GameUpdates.StartJackpotUpdate(null, false);
		}

		private void SubscribeToPlayerJackpotWinReceived()
		{
			// The flag guards against adding the handler twice when init data arrives more than
			// once.
			if (!_isSubscribedToPlayerJackpotWinReceived)
			{
				CoreTechContext.Jackpots.OtherPlayerJackpotWinsReceived += OnOtherPlayerJackpotWin;
				_isSubscribedToPlayerJackpotWinReceived = true;
			}
		}

		private void UnsubscribeToPlayerJackpotWinReceived()
		{
			if (_isSubscribedToPlayerJackpotWinReceived)
			{
				CoreTechContext.Jackpots.OtherPlayerJackpotWinsReceived -= OnOtherPlayerJackpotWin;
				_isSubscribedToPlayerJackpotWinReceived = false;
			}
		}

		public bool TryGetJackpotGame(IGameConfiguration game, out IJackpotGameDecorator jackpot)
		{
			if (_store != null)
			{
				return _store.TryGetJackpotGame(game, out jackpot);
			}

			jackpot = null;
			return false;
		}

		public IJackpotGameDecorator GetJackpotGame(IGameConfiguration game)
		{
			TryGetJackpotGame(game, out var jackpot);
			return jackpot;
		}

		public void StartGame(IGameConfiguration game, IBetConfiguration bet)
		{
			// The bet is recorded before qualification is checked, so the next CurrentBetChanged
			// compares against this bet.
			_currentLineBet = bet.LineBet;
			_currentTotalBet = bet.TotalBet;

			CoreTechContext.GameUpdates.StartJackpotUpdate(game, true);

			if (TryGetJackpotGame(game, out var jackpot))
			{
				// This notice is queued whenever the game has jackpots, whether or not it
				// qualifies.
				int count = jackpot.GetQualifyingTiersCount(bet.TotalBet);
				NotifyJackpotQualificationChanged(count != 0, jackpot, bet.TotalBet, game);
			}
		}

		public bool CurrentBetChanged(IGameConfiguration game, IBetConfiguration bet)
		{
			bool hasChanged = false;

			if (TryGetJackpotGame(game, out var jackpot))
			{
				// On the first call after StopGame the previous bet is long.MaxValue, so its count
				// reflects the largest bet.
				int previousQualifyingCount = jackpot.GetQualifyingTiersCount(_currentTotalBet);
				int currentQualifyingCount = jackpot.GetQualifyingTiersCount(bet.TotalBet);
				if (previousQualifyingCount != currentQualifyingCount)
				{
					NotifyJackpotQualificationChanged(currentQualifyingCount != 0, jackpot, bet.TotalBet, game);
					hasChanged = true;
				}
				else if (jackpot.IsScalable && currentQualifyingCount > 0)
				{
					long previousLineMultiplier = jackpot.GetScalableMultiplier(_currentLineBet);
					long currentLineMultiplier = jackpot.GetScalableMultiplier(bet.LineBet);
					if (previousLineMultiplier != currentLineMultiplier)
					{
						NotifyJackpotScalableMultiplierChanged(jackpot, bet.LineBet, game);
						hasChanged = true;
					}
				}

				// Wins can be qualifying on both bets but have different win values DMGLIVE-33284
				if (!hasChanged)
				{
					hasChanged = HasJackpotChanged(jackpot, _currentTotalBet, bet.TotalBet);
				}
			}

			// The stored bets are updated even when no jackpot game was found.
			_currentLineBet = bet.LineBet;
			_currentTotalBet = bet.TotalBet;
			return hasChanged;
		}

		private bool HasJackpotChanged(IJackpotGameDecorator jackpot, long previousTotalBet, long currentTotalBet)
		{
			// This returns true when the bets are equal or when only one side qualifies. It
			// returns false when neither side qualifies. When both qualify, it compares the tier
			// sets.
			if (currentTotalBet != previousTotalBet &&
				jackpot.HasQualifyingJackpots(previousTotalBet) == jackpot.HasQualifyingJackpots(currentTotalBet))
			{
				if (jackpot.HasQualifyingJackpots(previousTotalBet) && jackpot.HasQualifyingJackpots(currentTotalBet))
				{
					var previousTiers = jackpot.GetAllTiers(previousTotalBet);
					var currentTiers = jackpot.GetAllTiers(currentTotalBet);

					// Except compares by reference equality of the decorators, and order is
					// ignored.
					bool changed =
						currentTiers.Except(previousTiers).Any() ||
						previousTiers.Except(currentTiers).Any();

					return changed;
				}

				return false;
			}

			return true;
		}

		public void StopGame()
		{
			CoreTechContext.GameUpdates.StopJackpotUpdate();
			_currentLineBet = long.MaxValue;
			_currentTotalBet = long.MaxValue;
		}

		/// <summary>
		/// Reports a jackpot the game triggered to the server (the jackpot win call); the wins it
		/// answers reach the player's wins through the jackpots service.
		/// </summary>
		public IPromise TriggerInGameJackpotWin(Elrorex.Gdk.Payload.JackpotTriggeredPayload payload)
		{
			return new PromiseWrapper<IJackpotsWinData>(CoreTechContext.Jackpots.JackpotsWinCall(payload.Level, payload.Wager, payload.Token, payload.SessionId, payload.Signature));
		}

		public bool TryGetInGameJackpotTiers(IGameConfiguration game, long totalBet, out IEnumerable<IJackpotTierDecorator> tiers)
		{
			// The lookup goes through the registered IJackpotsModel, which may be a different
			// instance from this one.
			if (Get<IJackpotsModel>().TryGetJackpotGame(game, out IJackpotGameDecorator gameJackpots))
			{
				tiers = gameJackpots.GetInGameProgressiveTiers(totalBet);
				// An empty tier list counts as failure and comes back as null.
				if (tiers != null && tiers.Count() > 0)
				{
					return true;
				}
			}

			tiers = null;
			return false;
		}

		#region Win handling
		/// <summary>
		/// Determines whether this user has jackpot wins of a given type
		/// </summary>
		/// <typeparam name="T"> Jackpot win type</typeparam>
		/// <returns> True if this user has jackpot wins of the given type, false otherwise</returns>
		public bool HasJackpotWins<T>() where T : IJackpotWin
		{
			var wins = GetJackpotWins<T>();
			return wins != null && wins.Count > 0;
		}

		/// <summary>
		/// Gets all jackpot wins of a given type
		/// </summary>
		/// <typeparam name="T"> Jackpot win type</typeparam>
		/// <returns> List of wins of the given type. null when there are no wins, or when the given type is not supported</returns>
		public ICollection<T> GetJackpotWins<T>() where T : IJackpotWin
		{
			return CoreTechContext.Jackpots.UserWins.GetJackpotWins<T>();
		}

		/// <summary>
		/// Gets the total won amount for all the jackpots of a given type
		/// </summary>
		/// <typeparam name="T"> Jackpot win type</typeparam>
		/// <returns> The total won amount, in long</returns>
		public long GetJackpotWinsTotal<T>() where T : IJackpotWin
		{
			var wins = GetJackpotWins<T>();
			long total = 0;
			if (wins == null)
			{
				return total;
			}

			foreach (var win in wins)
			{
				total += win.Value;
			}

			return total;
		}

		/// <summary>
		/// Sends requests to the server, for all the jackpot wins of a given type.
		/// </summary>
		/// <typeparam name="T"> Jackpot win type</typeparam>
		/// <returns> A promise that will be resolved when all wins are collected</returns>
		public IPromise CollectJackpotWins<T>() where T : IJackpotWin
		{
			// Wins are collected one after another, not in parallel.
			Promises.Impl.PromiseChain chain = new Promises.Impl.PromiseChain();

			if (HasJackpotWins<T>())
			{
				foreach (var win in GetJackpotWins<T>())
				{
					// The lambda captures each loop's own win, since the foreach variable is
					// per-iteration in C#.
					chain.Chain(() => CollectJackpotWin(win.Id));
				}
			}

			return chain.Do();
		}

		private IPromise CollectJackpotWin(int uncollectedWinId)
		{
			var result = new PromiseWrapper<IJackpotWinCollectedData>(CoreTechContext.Atlas.CollectJackpotWin(uncollectedWinId));
			return result;
		}

		/// <summary>
		/// Consumes all wins of a given type. Meaning that no wins of the given type will be returned after this. 
		/// A request has to be performed to collect the wins again.
		/// </summary>
		/// <typeparam name="T"> Jackpot win type</typeparam>
		public void ConsumeJackpotWins<T>() where T : IJackpotWin
		{
			if (HasJackpotWins<T>())
			{
				foreach (var win in GetJackpotWins<T>())
				{
					CoreTechContext.Jackpots.UserWins.ConsumeWin(win);
				}
			}
		}

		public IPromise CollectAndConsumeJackpotWins<T>() where T : IJackpotWin
		{
			var collectPromise = CollectJackpotWins<T>();
			// Callers get the collect promise itself, so they may see it resolve before the
			// consume step has run.
			collectPromise.Then(() => ConsumeJackpotWins<T>())
				.Fail((ex) => ConsumeJackpotWins<T>()); // Consume even in failure cases? Since it is unlikely to succeed since the last failed collect and collecting twice can cause problems, we still consume here.

			return collectPromise;
		}

		public bool TryGetAssetBundlesForWin(IJackpotWin win, out IEnumerable<string> bundles)
		{
			IAssetPackManifest packManifest = CoreTechContext.Jackpots.GetAssetPackManifest(win);
			if (packManifest != null && packManifest.Assets.Any())
			{
				// Bundle paths take the form manifest path plus name.extension. For example, a
				// path of "p" and an asset "a" with extension "b" give "p/a.b" on a platform whose
				// separator is '/'.
				bundles = packManifest.Assets.Select(asset => Path.Combine(packManifest.Path, asset.Name + "." + asset.FileExtension)).ToArray();
			}
			else
			{
				bundles = null;
			}

			return bundles != null && bundles.Any();
		}

		private void ConsumeAllWins()
		{
			ConsumeJackpotWins<IJackpotSingleWin>();
			ConsumeJackpotWins<IJackpotMultiTierWin>();
			ConsumeJackpotWins<IInGameProgressiveJackpotWin>();
		}
		#endregion

		/// <summary>
		/// The notice waits for the winner's image. If the download fails, the notice is dropped.
		/// </summary>
		protected virtual void NotifyOtherPlayJackpotWin(IWinInfoNotification winInfo)
		{
			Get<IDownloadImageModel>().DownloadImageWithUrl(winInfo.WinInfo.Image)
				.Then(texture => NotifyOtherPlayJackpotWin(winInfo, texture))
				.Fail(LoadUserImageFailed);
		}

		protected virtual void NotifyOtherPlayJackpotWin(IWinInfoNotification winInfo, Texture texture)
		{
			IGameConfiguration game = Get<IGameModel>().GetGame(winInfo.WinInfo.GameId);
			// An unknown game id logs a warning and no notice is queued.
			if (game != null)
			{
				Get<INotificationsModel>().Queue(new JackpotWinNotification(winInfo, texture, game));
			}
			else
			{
				Log.Warn(this, "Game configuration was null for GameId: {0}", winInfo.WinInfo.GameId);
			}
		}

		protected virtual void LoadUserImageFailed(Exception exception)
		{
			Log.Info(this, "Failed to download user image, dismissing notification");
		}

		protected virtual void NotifyJackpotScalableMultiplierChanged(IJackpotGameDecorator jackpot, long lineBet, IGameConfiguration game)
		{
			Get<INotificationsModel>().Queue(new JackpotScalableNotification(jackpot, lineBet, game));
		}

		protected virtual void NotifyJackpotQualificationChanged(bool isQualifying, IJackpotGameDecorator jackpot, long totalBet, IGameConfiguration game)
		{
			Get<INotificationsModel>().Queue(new JackpotQualifyingNotification(jackpot, totalBet, isQualifying, game));
		}

		/// <summary>
		/// The game argument is not used in building the notice.
		/// </summary>
		protected virtual void NotifyJackpotDisabled(IGameConfiguration game)
		{
			Get<INotificationsModel>().Queue(new JackpotDisabledNotification());
		}
	}
}
