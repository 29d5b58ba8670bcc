/*
 * Keeps one decorator per jackpot game, keyed by game id, and one decorator per tier, keyed by
 * tier hash; games that report the same hash share one tier decorator. AddJackpotGame builds a
 * game decorator and hands it the store's tier decorators. UpdateJackpotTiers later swaps fresh
 * server tiers into those same objects and recomputes their animation intervals. StartTicking runs
 * a DOTween tween of a progress value from 0 to 1, and on every update it interpolates each tier's
 * ticker value and has each game raise TiersChanged. JackpotsModel stops ticking, updates tiers,
 * then restarts ticking for each server update.
 */
namespace SelneTia.Framework.Mvp.Models.Jackpots
{
	using System;
	using System.Collections.Generic;
	using DG.Tweening;
	using SelneTia.CyleBex.DataContracts;
	using SelneTia.CyleBex.Domain.Jackpots.v2;

	public class JackpotGamesStore
	{
		public JackpotGamesStore()
		{
			_jackpotTiers = new Dictionary<string, IJackpotTierDecorator>();
			_jackpotGames = new Dictionary<int, IJackpotGameDecorator>();
		}

		public void Reset()
		{
			_jackpotTiers.Clear();
			_jackpotGames.Clear();
		}

		protected Dictionary<string, IJackpotTierDecorator> _jackpotTiers;
		protected Dictionary<int, IJackpotGameDecorator> _jackpotGames;

		public IJackpotGameDecorator TryGetJackpotGame(int gameId)
		{
			if (_jackpotGames.ContainsKey(gameId))
			{
				return _jackpotGames[gameId];
			}

			return null;
		}

		/// <summary>
		/// Only the game entry is dropped; its tier decorators stay in the tier map and keep
		/// ticking.
		/// </summary>
		public void RemoveJackpotGame(int gameId)
		{
			if (_jackpotGames.ContainsKey(gameId))
			{
				_jackpotGames.Remove(gameId);
			}
		}

		public IJackpotGameDecorator AddJackpotGame(IJackpotGame jackpotGame)
		{
			// An existing entry is returned as is, so repeated calls for one game id neither
			// rebuild the decorator nor re-register its tiers.
			var jackpotGameDecorator = TryGetJackpotGame(jackpotGame.GameId);
			if (jackpotGameDecorator == null)
			{
				jackpotGameDecorator = new JackpotGameDecorator(jackpotGame);
				_jackpotGames.Add(jackpotGame.GameId, jackpotGameDecorator);

				
				var tierDecorators = AddTiersToStore(jackpotGame.GetAllTiers());
				jackpotGameDecorator.UpdateTiers(tierDecorators);
			}
			return jackpotGameDecorator;
		}

		public void StartTicking(float interval)
		{
			StopTicking();
			
			// The getter also resets progress to 0, so every restart animates from the start of
			// the interval, wherever the previous tween stopped.
			_jackpotsProgressTweener = DOTween.To(() => _loadJackpotsProgress = 0,
					     value => _loadJackpotsProgress = value, 1f, interval)
				     .OnUpdate(TickJackpotGames);
		}
		
		public void StopTicking()
		{
			if (_jackpotsProgressTweener != null)
			{
				_jackpotsProgressTweener.Kill();
			}
		}
		
		
		private Tweener _jackpotsProgressTweener;
		private double _loadJackpotsProgress;

		public void UpdateJackpotTiers(ICollection<IJackpotGameTier> jackpotGameTiers)
		{
			// Hashes not yet in the store are ignored; tiers enter the store only through
			// AddJackpotGame.
			foreach (var jackpotTier in jackpotGameTiers)
			{
				if (_jackpotTiers.ContainsKey(jackpotTier.Hash))
				{
					// Replacing Tier on the existing decorator keeps every game decorator that
					// references it current without relinking anything.
					_jackpotTiers[jackpotTier.Hash].Tier = jackpotTier;
					UpdateTier(_jackpotTiers[jackpotTier.Hash]);
				}
			}
		}

		protected void TickJackpotGames()
		{
			foreach (var jackpotTier in _jackpotTiers)
			{
				TickTier(jackpotTier.Value, _loadJackpotsProgress);
			}

			// Every game is notified on each tween update, even if none of its tiers changed.
			foreach (var jackpotGameDecorator in _jackpotGames)
			{
				jackpotGameDecorator.Value.ChangeTiers();
			}
		}
		
		protected void TickTier(IJackpotTierDecorator tier, double progress)
		{
			if (tier.Tier.Type == JackpotTemplateType.SingleLevelProgressive ||
			    tier.Tier.Type == JackpotTemplateType.InGameProgressiveSinglePlayReconcilable)
			{
				// Example: start 900, range 100 and progress 0.425 give 900 + ceil(42.5) = 943; at
				// progress 1 the ticker reaches the server value.
				tier.TickerValue = tier.IntervalStartValue + (long)Math.Ceiling(tier.IntervalRange * progress);
			}
			else if (tier.Tier.Type == JackpotTemplateType.InGameProgressiveSinglePlay)
			{
				tier.TickerValue = tier.Tier.CurrentValue;
			}
		}

		protected void UpdateTier(IJackpotTierDecorator tier)
		{
			switch (tier.Tier.Type)
			{
				case JackpotTemplateType.SingleLevelProgressive:
				case JackpotTemplateType.InGameProgressiveSinglePlayReconcilable:
				{
					// Taking the minimum keeps the ticker from animating past a value that
					// dropped: with current 1000 and ticker 900 the interval runs from 900 to
					// 1000, while a ticker of 1100 gives start 1000 and range 0, so the ticker
					// snaps down to the server value.
					tier.IntervalStartValue = Math.Min(tier.Tier.CurrentValue, tier.TickerValue);
					tier.IntervalRange = tier.Tier.CurrentValue - tier.IntervalStartValue;
					break;
				}
				case JackpotTemplateType.InGameProgressiveSinglePlay:
				{
					// This type is not animated; its ticker jumps straight to the server value.
					tier.TickerValue = tier.Tier.CurrentValue;
					break;
				}
			}
		}

		private ICollection<IJackpotTierDecorator> AddTiersToStore(ICollection<IJackpotGameTier> jackpotGameTiers)
		{
			ICollection<IJackpotTierDecorator> decorators = new List<IJackpotTierDecorator>();
			foreach (var jackpotTier in jackpotGameTiers)
			{
				decorators.Add(AddTierToStore(jackpotTier));
			}

			return decorators;
		}

		private IJackpotTierDecorator AddTierToStore(IJackpotGameTier jackpotGameTier)
		{
			IJackpotTierDecorator jackpotTierDecorator;
			if (_jackpotTiers.ContainsKey(jackpotGameTier.Hash))
			{
				jackpotTierDecorator = _jackpotTiers[jackpotGameTier.Hash];
			}
			else
			{
				jackpotTierDecorator = new JackpotTierDecorator(jackpotGameTier);
				// UpdateTier runs before any tick, so the first interval starts from the starting
				// fund that the decorator constructor put in TickerValue.
				UpdateTier(jackpotTierDecorator);
				_jackpotTiers.Add(jackpotGameTier.Hash, jackpotTierDecorator);
			}

			return jackpotTierDecorator;
		}
	}
}
