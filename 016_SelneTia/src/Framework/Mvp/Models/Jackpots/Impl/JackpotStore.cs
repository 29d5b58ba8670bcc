/*
 * Keeps one decorator per jackpot tier, keyed by tier hash, and one per jackpot game, keyed by
 * game id, and animates each tickable tier's shown value toward its server value. Initialize must
 * run first, because every other path reads JackpotsApi. Game decorators are built on first lookup
 * and share tier decorators, so a tier used by several games is tracked once. When the service
 * reports new tier values, ticking stops, each known tier gets a new start and range, a fresh
 * tween runs from zero to one, and JackpotsUpdated is raised.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Impl
{
    public class JackpotStore : IJackpotStore
    {
        public event Action JackpotsUpdated;

        /// <summary>
        /// Length of one tween from the interval start to the current value; it is read only when
        /// StartTicking creates the tween.
        /// </summary>
        public float TickerInterval { get; set; }

        protected IJackpotsService JackpotsApi;

        private Tweener _jackpotsProgressTweener;
        private readonly Dictionary<string, JackpotTierDecorator> _jackpotTiers = new Dictionary<string, JackpotTierDecorator>();
        private readonly Dictionary<int, JackpotGameDecorator> _jackpotGames = new Dictionary<int, JackpotGameDecorator>();

        public void Initialize(IJackpotsService api)
        {
            JackpotsApi = api;
            RegisterListeners();
        }

        public void Dispose()
        {
            UnregisterListeners();
            _jackpotTiers.Clear();
            _jackpotGames.Clear();

            JackpotsApi = null;
        }

        public bool TryGetJackpotGame(IGameConfiguration game, out IJackpotGameDecorator jackpot)
        {
            JackpotGameDecorator jackpotGame = null;
            // A null game skips both lookup and creation, so the result stays null and the method
            // returns false. A cache miss asks the service, which may also have no jackpot for
            // that game.
            if (game != null && !_jackpotGames.TryGetValue(game.GameId, out jackpotGame))
                jackpotGame = CreateJackpot(game);

            jackpot = jackpotGame;
            return jackpot != null;
        }

        private JackpotGameDecorator CreateJackpot(IGameConfiguration game)
        {
            JackpotGameDecorator jackpot = null;
            IJackpotGame jackpotGame;
            if (JackpotsApi.TryGetJackpotGame(game, out jackpotGame))
            {
                var tiers = CreateTierDecorators(jackpotGame.GetAllTiers());
                jackpot = new JackpotGameDecorator(jackpotGame, tiers);
                // Only reached on a cache miss, so the key is not yet present and Add cannot
                // collide.
                _jackpotGames.Add(game.GameId, jackpot);
            }

            return jackpot;
        }

        private void RemoveJackpotGame(int gameId)
        {
            if (_jackpotGames.ContainsKey(gameId))
            {
                var jackpot = _jackpotGames[gameId];
                _jackpotGames.Remove(gameId);
                // Tier decorators stay in the tier map because other games may use the same hash;
                // OnJackpotGameRemoved refreshes them from the service afterwards.
                jackpot.Dispose();
            }
        }

        private ICollection<IJackpotTierDecorator> CreateTierDecorators(ICollection<ITier> jackpotTiers)
        {
            ICollection<IJackpotTierDecorator> tiers = new List<IJackpotTierDecorator>();
            IJackpotTierDecorator tier;
            foreach (var jackpotTier in jackpotTiers)
            {
                if(TryGetJackpotTierDecorator(jackpotTier, out tier))
                    tiers.Add(tier);
            }
            return tiers;
        }

        private bool TryGetJackpotTierDecorator(ITier jackpotTier, out IJackpotTierDecorator tier)
        {
            JackpotTierDecorator tierDecorator;
            if (!_jackpotTiers.TryGetValue(jackpotTier.Hash, out tierDecorator))
            {
                // A new tier starts at its starting fund, or at a capped percentage of its current
                // value; UpdateTier then sets the interval so the ticker climbs from there.
                tierDecorator = new JackpotTierDecorator(jackpotTier, JackpotsApi.JackpotInitialAmountPercents);
                _jackpotTiers.Add(jackpotTier.Hash, tierDecorator);
                UpdateTier(tierDecorator);
            }

            tier = tierDecorator;
            return tier != null;
        }

        private void UpdateTiers(ICollection<ITier> jackpotTiers)
        {
            JackpotTierDecorator jackpotTier;

            foreach (var tier in jackpotTiers)
            {
                // Tiers that no game lookup has decorated yet are skipped; they are decorated,
                // with fresh values, when a game using them is first looked up.
                if (_jackpotTiers.TryGetValue(tier.Hash, out jackpotTier))
                {
                    jackpotTier.Tier = tier;
                    UpdateTier(jackpotTier);
                }
            }
        }

        private void UpdateTier(JackpotTierDecorator tier)
        {
            if (tier.IsTickable)
            {
                // Example: ticker 900 and current 1000 give start 900 and range 100. If the
                // current value drops below the ticker, say to 200, start becomes 200 and range 0,
                // so the ticker jumps down instead of counting backwards.
                tier.IntervalStartValue = Math.Min(tier.Tier.CurrentValue, tier.TickerValue);
                tier.IntervalRange = tier.Tier.CurrentValue - tier.IntervalStartValue;
            }
            else
                tier.TickerValue = tier.Tier.CurrentValue;
        }

        public void StartTicking()
        {
            StopTicking();
            // The getter always starts the tween at 0, and DOTween passes each interpolated value
            // up to 1 into TickJackpotGames as the interval progress.
            _jackpotsProgressTweener = DOTween.To(() => 0f, TickJackpotGames, 1f, TickerInterval);
        }

        public void StopTicking()
        {
            if (_jackpotsProgressTweener != null)
                _jackpotsProgressTweener.Kill();
        }

        protected void TickJackpotGames(float loadJackpotsProgress)
        {
            foreach (var tier in _jackpotTiers)
                TickTier(tier.Value, loadJackpotsProgress);

            // Games are told to change tiers only after every tier value for this step has been
            // written.
            foreach (var game in _jackpotGames)
                game.Value.ChangeTiers();
        }

        protected void TickTier(JackpotTierDecorator tier, double progress)
        {
            if (!tier.IsTickable)
                return;

            // Ceiling rounds partial steps up, so at progress 1 the ticker lands on the current
            // value: start 900, range 100 and progress 0.25 give 900 + 25 = 925.
            tier.TickerValue = tier.IntervalStartValue + (long)Math.Ceiling(tier.IntervalRange * progress);
        }
        
        private void RegisterListeners()
        {
            JackpotsApi.JackpotsUpdated += OnJackpotsUpdated;
            JackpotsApi.JackpotGameRemoved += OnJackpotGameRemoved;
        }

        private void UnregisterListeners()
        {
            JackpotsApi.JackpotsUpdated -= OnJackpotsUpdated;
            JackpotsApi.JackpotGameRemoved -= OnJackpotGameRemoved;
        }

        private void OnJackpotsUpdated(ICollection<ITier> tiers)
        {
            // Stopping first keeps the old tween from writing ticker values while the intervals
            // are recomputed; the restart then runs each ticker from its new start toward its new
            // current value.
            StopTicking();
            UpdateTiers(tiers);
            StartTicking();

            if (JackpotsUpdated != null)
                JackpotsUpdated();
        }

        private void OnJackpotGameRemoved(IJackpotGame jackpotGame)
        {
            RemoveJackpotGame(jackpotGame.GameId);
            // Tier values are reread from the service after the removal so the remaining
            // decorators are up to date.
            UpdateTiers(JackpotsApi.GetAllTiers());
        }
    }
}
