/*
 * Wraps one jackpot game and maps the game's tier objects onto the shared tier decorators kept by
 * the games store, so callers get tiers that carry animated ticker values instead of raw server
 * data. Tier decorators arrive once through UpdateTiers, and each later query looks them up by
 * tier hash. Every tier query first asks the wrapped game, then swaps each returned tier for its
 * decorator and drops tiers that have none. Two events relay outside changes: TiersChanged, raised
 * by ChangeTiers on each store tick, and JackpotRemoved, forwarded from the wrapped game.
 */
namespace SelneTia.Framework.Mvp.Models.Jackpots
{
	using System;
	using System.Collections.Generic;
	using SelneTia.CyleBex.DataContracts;
	using SelneTia.CyleBex.Domain.Jackpots.v2;

	public class JackpotGameDecorator : IJackpotGameDecorator
	{
		/// <summary>
		/// Falls back to -1 when no game is wrapped.
		/// </summary>
		public int GameId => JackpotGame?.GameId ?? -1;

		public IJackpotGame JackpotGame { get; private set; }

		public bool IsValid => JackpotGame != null;

		public JackpotGameDecorator(IJackpotGame jackpotGame)
		{
			JackpotGame = jackpotGame;
			// Subscribing here lets the game's own removal event reach listeners of this
			// decorator's JackpotRemoved.
			JackpotGame.JackpotRemoved += OnJackpotRemoved;
		}
		
		public void ChangeTiers()
		{
			TiersChanged?.Invoke();
		}

		public event Action TiersChanged;
		public event Action JackpotRemoved;

		private void OnJackpotRemoved()
		{
			JackpotRemoved?.Invoke();
		}

		/// <summary>
		/// Keyed by tier hash; holds the same decorator instances the store updates in place, so
		/// lookups see current ticker values.
		/// </summary>
		private Dictionary<string, IJackpotTierDecorator> _jackpotTiers = new Dictionary<string, IJackpotTierDecorator>();

		public void UpdateTiers(ICollection<IJackpotTierDecorator> tiers)
		{
			foreach (var tierDecorator in tiers)
			{
				// Dictionary.Add throws if a hash is already present, so each tier hash may be
				// supplied only once per decorator.
				_jackpotTiers.Add(tierDecorator.Tier.Hash, tierDecorator);
			}
		}

		public bool HasJackpotsOfType(JackpotTemplateType type)
		{
			// Lightning-link games report no jackpot type at all here, which routes them to the
			// last branch of GetAllTiers.
			return !HasLightningLink() && JackpotGame.HasJackpotsOfType(type);
		}

		public bool HasLightningLink()
		{
			return JackpotGame.IsLightningLinkGame;
		}

		public bool HasQualifyingJackpots(long totalBet)
		{
			return JackpotGame.HasQualifyingJackpots(totalBet);
		}

		public IJackpotTierDecorator GetSingleTierJackpot(long totalBet = long.MaxValue)
		{
			if (JackpotGame != null)
			{
				var tier = JackpotGame.GetSingleTierJackpot(totalBet);
				if (tier != null)
				{
					// Null when the tier's hash was never registered through UpdateTiers.
					var decorator = GetTierDecorator(tier);

					return decorator;
				}
			}

			return null;
		}

		public ICollection<IJackpotTierDecorator> GetInGameProgressiveTiers(long totalBet = long.MaxValue)
		{
			if (totalBet == long.MaxValue)
			{
				// The max-bet result is built once and then reused; because it holds the store's
				// live decorators their values still change, but the set of tiers stays as first
				// built.
				if (_maxBetInGameProgressiveTiers == null)
				{
					_maxBetInGameProgressiveTiers = GetTierDecorators(JackpotGame.GetInGameProgressiveTiers(totalBet));
				}

				return _maxBetInGameProgressiveTiers;
			}

			return GetTierDecorators(JackpotGame.GetInGameProgressiveTiers(totalBet));
		}
		
		private ICollection<IJackpotTierDecorator> _maxBetInGameProgressiveTiers;

		public ICollection<IJackpotTierDecorator> GetMultiLevelProgressiveTiers(long totalBet = long.MaxValue)
		{
			if (JackpotGame != null)
			{
				ICollection<IJackpotGameTier> tiers = JackpotGame.GetMultiLevelProgressiveTiers(totalBet);
				return GetTierDecorators(tiers);
			}

			return null;
		}

		public ICollection<IJackpotTierDecorator> GetAllTiers(long totalBet = long.MaxValue)
		{
			// Branches are tried in order and the first matching type wins; a single-level game
			// whose tier lookup returns null falls through to the final null without trying the
			// other types.
			if (HasJackpotsOfType(JackpotTemplateType.SingleLevelProgressive))
			{
				IJackpotTierDecorator tier = GetSingleTierJackpot(totalBet);
				if (tier != null)
				{
					return new List<IJackpotTierDecorator>
					{
						tier
					};
				}
			}
			else if (HasJackpotsOfType(JackpotTemplateType.MultiLevelProgressive))
			{
				return GetMultiLevelProgressiveTiers(totalBet);
			}
			else if (HasJackpotsOfType(JackpotTemplateType.InGameProgressiveSinglePlay) ||
			         HasJackpotsOfType(JackpotTemplateType.InGameProgressiveSinglePlayReconcilable) ||
			         HasLightningLink())
			{
				return GetInGameProgressiveTiers(totalBet);
			}
			
			return null;
		}

		protected IJackpotTierDecorator GetTierDecorator(IJackpotGameTier tier)
		{
			if (_jackpotTiers != null && _jackpotTiers.ContainsKey(tier.Hash))
			{
				return _jackpotTiers[tier.Hash];
			}

			return null;
		}

		/// <summary>
		/// Tiers with no registered decorator are left out, so the result can be shorter than the
		/// input; null input gives null, and empty input gives an empty list.
		/// </summary>
		protected ICollection<IJackpotTierDecorator> GetTierDecorators(ICollection<IJackpotGameTier> tiers)
		{
			if (tiers != null)
			{
				ICollection<IJackpotTierDecorator> list = new List<IJackpotTierDecorator>();
				foreach (var tier in tiers)
				{
					var tierDecorator = GetTierDecorator(tier);
					if (tierDecorator != null)
					{
						list.Add(tierDecorator);
					}
				}
				return list;
			}
			
			return null;
		}
	}
}
