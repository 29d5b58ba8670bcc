/*
 * Connects the jackpots component to the rest of the app: it listens for jackpot updates, game
 * removals and other players' wins, and feeds the updates into a JackpotGamesStore that drives the
 * animated ticker values. Game decorators are created lazily, the first time a game is asked for
 * and found through the jackpots component. For each game session it starts and stops server
 * jackpot updates and tracks whether the current bet qualifies for jackpots. That state is exposed
 * as a bindable property and shown through an eligibility notification. The store's tween length
 * is the server update interval plus a fixed display latency.
 */
namespace SelneTia.Framework.Mvp.Models.Jackpots
{
	using System;
	using System.Collections.Generic;
	using Elrorex.Gdk.Payload;
	using SelneTia.CyleBex.Core.Promises;
	using SelneTia.CyleBex.DataContracts;
	using SelneTia.CyleBex.Domain.Jackpots;
	using SelneTia.CyleBex.Domain.Jackpots.v2;
	using SelneTia.CyleBex.Integration.Game.v2;
	using SelneTia.CyleBex.Integration.Jackpots.v2;
	using SelneTia.Framework.Mvp.Models.Games;
	using SelneTia.Framework.Mvp.Models.Messages;
	using SelneTia.Framework.Mvp.Models.User;
	using SelneTia.Framework.Utilities;
	using SelneTia.Framework.Utilities.DataRouting;
	using UnityEngine;

	public class JackpotsModel : Model
	{
		/// <summary>
		/// Seconds added to the server update interval to get the tween length used for ticker
		/// animation.
		/// </summary>
		public const float JackpotsLoadDisplayLatency = 5f;

		private GameUpdateComponent _gameUpdateComponent;
		private JackpotsComponent _jackpotsComponent;
		private readonly MutableBindableProperty<bool> _isQualifyingJackpotBet = new MutableBindableProperty<bool>(false);

		private JackpotGamesStore _jackpotGamesStore;

		public JackpotsModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
		{
			_jackpotGamesStore = new JackpotGamesStore();
		}

		private IGameConfiguration GetGameById(int id)
		{
			return Locator.Get<IGameModel>().GetGameById(id);
		}

		private void ShowJackpotDisabledNotification(IGameConfiguration gameConfiguration)
		{
			Locator.Get<INotificationModel>().ShowJackpotDisabledNotification(gameConfiguration);
		}

		private void ShowJackpotWinNotification(IWinInfoNotification winInfoNotification)
		{
			Locator.Get<INotificationModel>().ShowJackpotWinNotification(winInfoNotification);
		}

		private void ShowJackpotEligibilityNotification(bool isQualifying)
		{
			Locator.Get<INotificationModel>().ShowJackpotEligibilityNotification(isQualifying);
		}

		/// <summary>
		/// Resolved on first use and cached.
		/// </summary>
		private GameUpdateComponent GameUpdateApi
		{
			get
			{
				if (_gameUpdateComponent == null)
				{
					_gameUpdateComponent = Locator.GetCoreTechComponent<GameUpdateComponent>();
				}

				return _gameUpdateComponent;
			}
		}

		private JackpotsComponent JackpotsApi
		{
			get
			{
				if (_jackpotsComponent == null)
				{
					_jackpotsComponent = Locator.GetCoreTechComponent<JackpotsComponent>();
				}

				return _jackpotsComponent;
			}
		}

		protected override void Init()
		{
			// Until init data arrives, the display interval is just the latency, 5 seconds.
			JackpotsLoadServerInterval = 0f;
			JackpotsLoadDisplayInterval = JackpotsLoadServerInterval + JackpotsLoadDisplayLatency ;

			Router.Subscribe<IInitData>(OnInitData);
			JackpotsApi.JackpotsUpdated += OnJackpotsUpdated;
			JackpotsApi.JackpotGameRemoved += OnJackpotGameRemoved;
			JackpotsApi.OtherPlayerJackpotWinsReceived += OnOtherPlayerJackpotWinsReceived;
		}

		private void OnInitData(IInitData data)
		{
			// Example: a server interval of 10 seconds gives a 15-second ticker tween.
			JackpotsLoadServerInterval = data.Settings.GameUpdates.Interval;
			JackpotsLoadDisplayInterval = JackpotsLoadServerInterval + JackpotsLoadDisplayLatency;
		}

		protected override void Destroy()
		{
			Router.Unsubscribe<IInitData>(OnInitData);
			JackpotsApi.JackpotsUpdated -= OnJackpotsUpdated;
			JackpotsApi.JackpotGameRemoved -= OnJackpotGameRemoved;
			JackpotsApi.OtherPlayerJackpotWinsReceived -= OnOtherPlayerJackpotWinsReceived;
		}

		public override void Reset()
		{
			_jackpotGamesStore.Reset();
		}

		#region _______ JACKPOTS ______

		private void OnJackpotsUpdated(ICollection<IJackpotGameTier> tiers)
		{
			// Stopping first freezes each ticker where it is, and UpdateJackpotTiers then uses
			// that frozen value as the start of the next interval.
			_jackpotGamesStore.StopTicking();
			
			_jackpotGamesStore.UpdateJackpotTiers(tiers);
			// Restarting resets progress to 0, so each tier animates from its new start toward its
			// new server value.
			_jackpotGamesStore.StartTicking(JackpotsLoadDisplayInterval);
			
			JackpotsUpdated?.Invoke();
		}
		
		private void OnJackpotGameRemoved(IJackpotGame jackpotGame)
		{
			_jackpotGamesStore.RemoveJackpotGame(jackpotGame.GameId);
			// Refreshes the remaining tiers from the component's full tier list, since removal
			// only drops the game entry from the store.
			_jackpotGamesStore.UpdateJackpotTiers(JackpotsApi.GetAllTiers());
		}

		public event Action<int> JackpotDisabled;
		public event Action JackpotsUpdated;

		#endregion

		private IPromise<IJackpotsWinData> TriggerInGameJackpotWinCall(JackpotTriggeredPayload payload)
		{
			// Sends the current game id and the user's account id along with the level, wager,
			// token, session id and signature carried by the payload.
			return Atlas.JackpotsWinCall(Locator.Get<IGameModel>().CurrentGameID, Locator.Get<IUserModel>().PlatformAccountId.Value, payload.Level, payload.Wager, payload.Token, payload.SessionId, payload.Signature);
		}

		private IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId)
		{
			return Atlas.CollectJackpotWin(uncollectedWinId);
		}

		private void OnOtherPlayerJackpotWinsReceived(IWinInfoNotification winInfoNotification)
		{
			ShowJackpotWinNotification(winInfoNotification);
		}

		/// <summary>
		/// Shows the given data through the same notification path used for other players' wins.
		/// </summary>
		public void FakeJackpotWinPush(IWinInfoNotification data)
		{
			ShowJackpotWinNotification(data);
		}

		public BindableProperty<bool> IsQualifyingJackpotBet => _isQualifyingJackpotBet;
		
		public float JackpotsLoadDisplayInterval { get; private set; }
		public float JackpotsLoadServerInterval { get; private set; }

		public void StartGame(IGameConfiguration game, long totalBet)
		{
			GameUpdateApi.StartJackpotUpdate(game);

			// At game start the eligibility notification is shown whenever the game has jackpots,
			// whereas CurrentBetChanged shows it only when qualification changes.
			if (HasJackpotGame(game, out var jackpotGame))
			{
				var isQualifying = jackpotGame.HasQualifyingJackpots(totalBet);
				_isQualifyingJackpotBet.Value = isQualifying;
				ShowJackpotEligibilityNotification(isQualifying);
			}
		}

		public void StopGame()
		{
			// Passing null to the same start call ends jackpot updates for the game.
			GameUpdateApi.StartJackpotUpdate(null);
		}

		public void CurrentBetChanged(IGameConfiguration game, long totalBet)
		{
			if (HasJackpotGame(game, out var jackpotGame))
			{
				var currentQualification = _isQualifyingJackpotBet.Value;
				var newQualification = jackpotGame.HasQualifyingJackpots(totalBet);
				// Only a change in qualification updates the property and notifies, so bet changes
				// that keep the same qualification stay silent.
				if (newQualification != currentQualification)
				{
					_isQualifyingJackpotBet.Value = newQualification;
					ShowJackpotEligibilityNotification(newQualification);
				}
			}
		}

		public bool HasJackpotGame(IGameConfiguration game, out IJackpotGameDecorator jackpotGame)
		{
			jackpotGame = GetJackpotGame(game);
			return jackpotGame != null;
		}

		public IJackpotGameDecorator GetJackpotGame(IGameConfiguration game)
		{
			// Looks in the store first and asks the jackpots component only on a miss; a game
			// found there is added to the store so later calls hit it directly, and null means
			// neither source knows the game.
			var jackpotGame = _jackpotGamesStore.TryGetJackpotGame(game.GameId);
			if (jackpotGame == null && JackpotsApi.TryGetJackpotGame(game, out var game2))
			{
				jackpotGame = _jackpotGamesStore.AddJackpotGame(game2);
			}

			return jackpotGame;
		}

		public bool HasLightningLink(IGameConfiguration game)
		{
			IJackpotGameDecorator jackpotGame = GetJackpotGame(game);
			return jackpotGame != null && jackpotGame.HasLightningLink();
		}

		public long[] TiersToValues(IJackpot jackpot)
		{
			// Values follow the enumeration order of the tier statuses; an empty status list gives
			// an empty array.
			long[] result = new long[jackpot.Status.JackpotTierStatuses.Count];

			int i = 0;
			foreach (IJackpotTierStatus tier in jackpot.Status.JackpotTierStatuses)
			{
				result[i] = tier.Value;
				i++;
			}

			return result;
		}

		public ICollection<T> GetJackpotWins<T>() where T:IJackpotWin
		{
			return JackpotsApi.UserWins.GetJackpotWins<T>();
		}

		public bool HasJackpotWins<T>() where T:IJackpotWin
		{
			var jackpotWins = GetJackpotWins<T>();
			// A null collection is treated like an empty one.
			return jackpotWins != null && jackpotWins.Count > 0;
		}
		
		private void OnCollectJackpotFailed(Exception ex)
		{
		}
		
		public long GetJackpotWinsTotal<T>() where T:IJackpotWin
		{
			var jackpotWins = GetJackpotWins<T>();
			long sum = 0;
			// Sums each win's Value; an empty collection gives 0.
			foreach (var win in jackpotWins)
			{
				sum += win.Value;
			}

			return sum;
		}
	}
}
