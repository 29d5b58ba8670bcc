/*
 * Wraps a jackpot game and turns the tiers it reports into the tier decorators given at
 * construction, matched by tier hash. Each query forwards to the wrapped game, and each returned
 * ITier is looked up in the hash map; tiers with no decorator are dropped. When there is no game,
 * queries return false, null, an empty list or -1. GetAllTiers picks one template type in a fixed
 * priority and caches that list per total bet. Dispose raises JackpotRemoved and then drops both
 * the game and the tier map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Impl
{
	public class JackpotGameDecorator : IJackpotGameDecorator
	{
		/// <summary>
		/// Shared by every instance and handed out to callers, so it must never be modified.
		/// </summary>
		private static readonly List<IJackpotTierDecorator> EmptyJackpotTierDecorators = new List<IJackpotTierDecorator>();
		/// <summary>
		/// Holds one list per total bet, filled on first request. Nothing in this class removes
		/// entries, so a later ChangeTiers call does not refresh them.
		/// </summary>
		private Dictionary<long, IList<IJackpotTierDecorator>> tiersCache = new Dictionary<long, IList<IJackpotTierDecorator>>();
		
		private IJackpotGame _jackpotGame;
		/// <summary>
		/// Keyed by tier Hash. If two tiers share a hash, the later one replaces the earlier.
		/// </summary>
		private Dictionary<string, IJackpotTierDecorator> _jackpotTiers = new Dictionary<string, IJackpotTierDecorator>();
		
		public JackpotGameDecorator(IJackpotGame jackpotGame, ICollection<IJackpotTierDecorator> tiers)
		{
			AddTiers(tiers);
			// IsScalable is taken from the first tier only. An empty collection leaves it false.
			ParseScalingInformation(tiers);
			_jackpotGame = jackpotGame;
		}

		public event Action TiersChanged;

		public event Action JackpotRemoved;

		public void ChangeTiers()
		{
			if (TiersChanged != null)
			{
				TiersChanged();
			}
		}

		private void AddTiers(ICollection<IJackpotTierDecorator> tiers)
		{
			foreach (IJackpotTierDecorator tier in tiers)
			{
				_jackpotTiers[tier.Hash] = tier;
			}
		}
		
		public bool HasQualifyingJackpots(long totalBet)
		{
			if (_jackpotGame == null)
			{
				return false;
			}

			return _jackpotGame.HasQualifyingJackpots(totalBet);
		}

		public bool HasJackpotLinksOfType(LinkType type)
		{
			if (_jackpotGame == null)
			{
				return false;
			}
			
			// long.MaxValue is the highest possible bet, so the link type is checked against the
			// tiers the game reports for the top bet.
			var result = _jackpotGame.GetInGameProgressiveTiers(long.MaxValue)
				.Any(tier => tier.LinkType == type);
			
			return result;
		}

		/// <summary>
		/// A Lightning Link game is one whose tiers are linked as Lightning Link.
		/// </summary>
		public bool HasLightningLink()
		{
			return HasJackpotLinksOfType(LinkType.LightningLink);
		}

		public bool IsLinked
		{
			get
			{
				if (_jackpotGame == null)
				{
					return false;
				}
				
				return _jackpotGame.IsLinked;
			}
		}

		public bool HasJackpotDisplaysOfType(JackpotDisplayType type)
		{
			if (_jackpotGame == null)
			{
				return false;
			}
			
			// Only the single-tier jackpot's display type is examined. If there is no single tier,
			// the result is false.
			var tier = _jackpotGame.GetSingleTierJackpot(long.MaxValue);

			return tier != null && tier.DisplayType == type;
		}

		public bool HasJackpotsOfType(JackpotTemplateType type)
		{
			if (_jackpotGame == null)
			{
				return false;
			}
			
			return _jackpotGame.HasJackpotsOfType(type);
		}

		public IJackpotTierDecorator GetSingleTierJackpot(long totalBet = long.MaxValue)
		{
			if (_jackpotGame == null || !_jackpotGame.HasJackpotsOfType(JackpotTemplateType.SingleLevelProgressive))
			{
				return null;
			}

			return GetTierDecorator(_jackpotGame.GetSingleTierJackpot(totalBet));
		}

		public IEnumerable<IJackpotTierDecorator> GetInGameProgressiveTiers(long totalBet = long.MaxValue)
		{
			if (_jackpotGame == null)
			{
				return EmptyJackpotTierDecorators;
			}

			return GetTierDecorators(_jackpotGame.GetInGameProgressiveTiers(totalBet));
		}

		public IEnumerable<IJackpotTierDecorator> GetMultiLevelProgressiveTiers(long totalBet = long.MaxValue)
		{
			if (_jackpotGame == null || !_jackpotGame.HasJackpotsOfType(JackpotTemplateType.MultiLevelProgressive))
			{
				return EmptyJackpotTierDecorators;
			}

			// Example: the game returns tiers A, B, C, and B has no decorator. GetTierDecorators
			// yields A', C', and after the reverse the caller gets C', A'.
			var tiers = GetTierDecorators(_jackpotGame.GetMultiLevelProgressiveTiers(totalBet)).ToList();
			tiers.Reverse();

			return tiers;
		}

		public IList<IJackpotTierDecorator> GetAllTiers(long totalBet = long.MaxValue)
		{
			if (!tiersCache.ContainsKey(totalBet))
			{
				// The first call for a bet fixes the result. ToList stops the lazy list from being
				// rebuilt on later reads.
				tiersCache[totalBet] = GetAllTiersInternal(totalBet).ToList();
			}
			
			return tiersCache[totalBet];
		}
		
		private IEnumerable<IJackpotTierDecorator> GetAllTiersInternal(long totalBet = long.MaxValue)
		{
			if (_jackpotGame == null)
			{
				return EmptyJackpotTierDecorators;
			}
			
			// Single-level is checked first, then multi-level, then either in-game kind. A game
			// that reports several template types gets only the first match's tiers.
			if (_jackpotGame.HasJackpotsOfType(JackpotTemplateType.SingleLevelProgressive))
			{
				// Holds null when the single tier has no matching decorator.
				// GetQualifyingTiersCount skips such entries.
				return new List<IJackpotTierDecorator>(1) { GetSingleTierJackpot(totalBet) };
			}

			if (_jackpotGame.HasJackpotsOfType(JackpotTemplateType.MultiLevelProgressive))
			{
				return GetMultiLevelProgressiveTiers(totalBet);
			}

			if (_jackpotGame.HasJackpotsOfType(JackpotTemplateType.InGameProgressive) ||
				_jackpotGame.HasJackpotsOfType(JackpotTemplateType.InGameProgressiveLinked))
			{
				return GetInGameProgressiveTiers(totalBet);
			}
			
			return EmptyJackpotTierDecorators;
		}

		public int GetQualifyingTiersCount(long totalBet = long.MaxValue)
		{
			if (_jackpotGame == null || !HasQualifyingJackpots(totalBet))
			{
				return 0;
			}

			var tiers = GetAllTiers(totalBet);
			// The null check covers the single-tier case above. Each remaining tier decides for
			// itself whether it qualifies at this bet.
			return tiers.Count(tier => tier != null && tier.DoesQualify(totalBet));
		}

		protected IJackpotTierDecorator GetTierDecorator(ITier tier)
		{
			IJackpotTierDecorator tierDecorator = null;
			// An unknown hash leaves tierDecorator null. GetTierDecorators filters that out, while
			// GetSingleTierJackpot passes it through.
			_jackpotTiers.TryGetValue(tier.Hash, out tierDecorator);
			return tierDecorator;
		}

		protected IEnumerable<IJackpotTierDecorator> GetTierDecorators(ICollection<ITier> tiers)
		{
			if (tiers == null)
			{
				return EmptyJackpotTierDecorators;
			}

			var tierDecorators = new List<IJackpotTierDecorator>();
			foreach (ITier tier in tiers)
			{
				var tierDecorator = GetTierDecorator(tier);
				if (tierDecorator != null)
				{
					tierDecorators.Add(tierDecorator);
				}
			}

			return tierDecorators;
		}

		private void ParseScalingInformation(ICollection<IJackpotTierDecorator> tiers)
		{
			if (tiers == null || tiers.Count <= 0)
			{
				return;
			}

			// A null or empty collection returns before this point, leaving the default false.
			IsScalable = tiers.First().IsScalable;
		}

		public bool IsScalable { get; private set; }

		public int GameId
		{
			get
			{
				return IsValid ? _jackpotGame.GameId : -1;
			}
		}

		public bool IsValid
		{
			get
			{
				return _jackpotGame != null;
			}
		}

		public bool HasTiers
		{
			get
			{
				// True only when at least one stored tier's underlying Tier reports a valid
				// status.
				return _jackpotTiers != null && _jackpotTiers.Count > 0 &&
						_jackpotTiers.Any(jackpotTierPair => TierHasValidStatus(jackpotTierPair));
			}
		}

		private static bool TierHasValidStatus(KeyValuePair<string, IJackpotTierDecorator> jackpotTierPair)
		{
			return jackpotTierPair.Value.Tier.HasValidStatus;
		}

		public long GetScalableMultiplier(long lineBet)
		{
			if (_jackpotTiers != null && _jackpotTiers.Count > 0)
			{
				// The scaling factor comes from the first stored tier, together with the wrapped
				// game's id. With no tiers, the multiplier is 1.
				return _jackpotTiers.Values.First().GetScalingFactorForBet(lineBet, _jackpotGame.GameId);
			}
			return 1;
		}

		public long GetHighestScalableMultiplier()
		{
			if (_jackpotTiers != null && _jackpotTiers.Count > 0)
			{
				return _jackpotTiers.Values.First().GetHighestScalingFactor();
			}
			return 1;
		}
		
		public void Dispose()
		{
			// Handlers run before the fields are cleared, so they can still read this decorator.
			if (JackpotRemoved != null)
			{
				JackpotRemoved();
			}

			_jackpotGame = null;
			_jackpotTiers.Clear();
			_jackpotTiers = null;
		}

		public bool DoesTierWithNameQualify(string tierName, long betlevel)
		{
			// The name is matched ignoring case. The result is true if any tier with that name
			// qualifies at betlevel, even if other tiers with the same name do not.
			var tiersWithName = _jackpotTiers.Any(jackpotTierDecoratorPair => string.Compare(jackpotTierDecoratorPair.Value.Name, tierName, StringComparison.OrdinalIgnoreCase) == 0 && jackpotTierDecoratorPair.Value.DoesQualify(betlevel));
			return tiersWithName;
		}
	}
}
