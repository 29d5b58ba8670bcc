/*
 * Builds a 16-segment prize wheel for a multi-tier jackpot win and hands out its winning segments
 * one at a time. StartMtj stores the win, fills the wheel with tier segments at mapped positions
 * and fixed-coin segments elsewhere, keeps the winning ones in reward order, and starts collecting
 * the jackpot wins. RewardCurrentWin then pops one winning segment per play and adds its value to
 * TotalWinnings. EndMtj clears the wheel and flags a pending balance update, which
 * PendingBalanceUpdated clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots.Data;
using SelneTia.Framework.Mvp.Models.Jackpots.Data.Impl;
using SelneTia.Framework.Presenters.Bonuses.Data;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Impl
{
    public class MtjModel : Model, IMtjModel
    {
        public ICollection<IMultiTierSegment> Segments { get; private set; }
        public long TotalWinnings { get; private set; }
        public int PlaysRemaining { get; private set; }
        public IEnumerable<string> AssetBundles { get; private set; }
        public bool PendingBalanceUpdate { get; private set; }
        public IPromise CollectedPromise { get; private set; }

        private List<IMultiTierSegment> _winSegments;
        private IJackpotMultiTierWin _mtjWin;

        public void StartMtj(IJackpotMultiTierWin mtjWin, IEnumerable<string> assetBundles)
        {
            _mtjWin = mtjWin;
            // PlaysRemaining counts down in RewardCurrentWin; TryGetCurrentWin reports nothing
            // once it reaches 0, even if winning segments remain.
            PlaysRemaining = _mtjWin.MaxNumberOfWins;
            AssetBundles = assetBundles;
            // _mtjWin must be set first, because segment creation reads its possible and actual
            // wins.
            CreateSegments(GetJackpotSegmentsMapping());
            SortWinSegments();
            CollectJackpot();
        }

        public void EndMtj()
        {
            PendingBalanceUpdate = true;
            TotalWinnings = 0;
            Segments = null;
            _mtjWin = null;
            _winSegments = null;
        }
        
        public IMultiTierSegment RewardCurrentWin()
        {
            IMultiTierSegment win = null;

            // Reward order is every coin segment in wheel order, then the last jackpot segment, as
            // arranged by SortWinSegments.
            if (_winSegments.Count > 0)
            {
                win = _winSegments[0];
                TotalWinnings += win.Value;
                PlaysRemaining -= 1;
                _winSegments.RemoveAt(0);
            }

            return win;
        }

        public override void Reset()
        {
            PendingBalanceUpdate = false;
            TotalWinnings = 0;
            Segments = null;
            _mtjWin = null;
            _winSegments = null;
        }

        public void CollectJackpot()
        {
            var jackpotModel = Get<IJackpotsModel>();
            // The promise is kept so callers can wait until the multi-tier jackpot wins are
            // collected.
            CollectedPromise = jackpotModel.CollectAndConsumeJackpotWins<IJackpotMultiTierWin>();
        }

        protected virtual int TotalSegments { get { return 16; } }

        /// <summary>
        /// Keys are wheel positions. Mega is mapped twice, so with the default 16 segments 12
        /// positions remain for fixed wins, numbered 0 to 11 in wheel order, and PossibleFixedWins
        /// needs at least that many entries.
        /// </summary>
        protected virtual IDictionary<int, MultiTierType> GetJackpotSegmentsMapping()
        {
            return new Dictionary<int, MultiTierType>()
            {
                {0, MultiTierType.Grand},
                {4, MultiTierType.Mega},
                {8, MultiTierType.Mini},
                {12, MultiTierType.Mega},
            };
        }

        public bool TryGetCurrentWin(out IMultiTierSegment currentWin)
        {
            currentWin = null;
            if (_winSegments == null || (_winSegments.Count <= 0 || PlaysRemaining <= 0))
                return false;
            currentWin = _winSegments.First();
            return true;
        }

        public IPossibleTierWin GetJackpotTierWin(MultiTierType type)
        {
            // Returns the first possible win of that type; ElementAt throws if there is none.
            return _mtjWin.PossibleTierWins.Where(win => win.MultiTierType == type).ElementAt(0);
        }

        public void PendingBalanceUpdated()
        {
            PendingBalanceUpdate = false;
        }

        private void CreateSegments(IDictionary<int, MultiTierType> jackpotSegmentsMap)
        {
            Segments = new List<IMultiTierSegment>();
            _winSegments = new List<IMultiTierSegment>();
            IMultiTierSegment segment;
            int fixWinsCount = 0;
            // Example: FixedWins {2, 5} and TierWins {Mega}. Positions 1 to 3 hold fixed wins 0 to
            // 2 and positions 5 to 7 hold fixed wins 3 to 5, so positions 3 and 7 win. Both Mega
            // positions, 4 and 12, also win, and sorting leaves 3, 7, 12.
            for (int i = 0; i < TotalSegments; i++)
            {
                if (jackpotSegmentsMap.ContainsKey(i))
                {
                    segment = CreateTierWinSegment(jackpotSegmentsMap[i]);
                    CheckIsJackpotWinSegment(segment, jackpotSegmentsMap[i]);
                }
                else
                {
                    segment = CreateFixedWinSegment(fixWinsCount);
                    CheckIsFixedWinSegment(segment, fixWinsCount);
                    fixWinsCount++;
                }

                segment.WheelPosition = i;
                Segments.Add(segment);
            }
        }

        private MtjCoinSegment CreateFixedWinSegment(int fixWinCount)
        {
            var fixWin = _mtjWin.PossibleFixedWins.ElementAt(fixWinCount);
            return new MtjCoinSegment(fixWin, fixWinCount);
        }

        private MtjTierSegment CreateTierWinSegment(MultiTierType type)
        {
            // Both Mega positions wrap the same first Mega possible win, each in its own segment
            // object.
            var tierWin = _mtjWin.PossibleTierWins.Where(win => win.MultiTierType == type).ElementAt(0);
            return new MtjTierSegment(tierWin);
        }

        private void CheckIsFixedWinSegment(IMultiTierSegment segment, int fixWinCount)
        {
            // A fixed-win index listed twice in FixedWins adds the same segment twice, so it is
            // rewarded twice.
            foreach (var win in _mtjWin.FixedWins)
            {
                if (win == fixWinCount)
                {
                    _winSegments.Add(segment);
                }
            }
        }

        private void CheckIsJackpotWinSegment(IMultiTierSegment segment, MultiTierType jackpotType)
        {
            foreach (var win in _mtjWin.TierWins)
            {
                // Every segment of a type in TierWins is added; SortWinSegments later keeps only
                // one jackpot segment.
                if (win == jackpotType)
                {
                    _winSegments.Add(segment);
                }
            }
        }

        private void SortWinSegments()
        {
            List<IMultiTierSegment> coinSegments = _winSegments.Where((s) => s.Type == WheelSegmentType.Coins).ToList();
            IMultiTierSegment jackpotSegment = _winSegments.LastOrDefault((s) => s.Type == WheelSegmentType.Jackpot);

            _winSegments = coinSegments;
            // Only the last jackpot segment is kept; if there is none, nothing is appended.
            if (jackpotSegment != null)
                _winSegments.Add(jackpotSegment);
        }

        public IGameSession CurrentGameSession { get; private set; }

        public void SaveCurrentGameSession()
        {
            // Takes a snapshot of the GDK model's session at call time; later session changes are
            // not reflected.
            CurrentGameSession = Get<IGdkModel>().CurrentSession;
        }
    }
}
