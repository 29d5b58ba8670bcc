/*
 * Wraps a jackpot tier with a separate ticker value, which the store moves toward the tier's
 * current value over time, and passes other tier queries through to the wrapped tier. Because Tier
 * can be replaced with newer data, the pass-through members read whichever tier was set last.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Impl
{
    public class JackpotTierDecorator : IJackpotTierDecorator
    {
        public JackpotTierDecorator(ITier tier, int jackpotInitialAmountPercents = 0)
        {
            Tier = tier;
            TickerName = Tier.Name;
            // Loyalty and VipPoints tiers are not animated; the store copies their current value
            // straight into TickerValue.
            IsTickable = Tier.Type != JackpotTemplateType.Loyalty && Tier.Type != JackpotTemplateType.VipPoints;
            // A percentage of 0 means the ticker starts at the tier's starting fund.
            if (jackpotInitialAmountPercents == 0)
            {
                TickerValue = Tier.StartingFund;
            }
            else
            {
                jackpotInitialAmountPercents = Mathf.Min(jackpotInitialAmountPercents, 100);
                // Integer division drops the remainder: current 12345 at 80 percent gives 987600 /
                // 100 = 9876. Percentages above 100 are capped at 100.
                TickerValue = (Tier.CurrentValue * jackpotInitialAmountPercents) / 100;
            }
        }

        public ITier Tier { get; set; }
        public long TickerValue { get; set; }
        /// <summary>
        /// Both are set by the store: the ticker value when the current interval began, and the
        /// distance from there to the current value.
        /// </summary>
        public long IntervalStartValue { get; set; }
        public long IntervalRange { get; set; }
        public bool IsTickable { get; private set; }
        public string TickerName { get; set; }

        public bool HasValidStatus
        {
            get { return Tier.HasValidStatus; }
        }

        public int Position
        {
            get { return Tier.Position; }
        }

        public string Name
        {
            get { return Tier.Name; }
        }

        public string Hash
        {
            get { return Tier.Hash; }
        }

        public long CurrentValue
        {
            get { return Tier.CurrentValue; }
        }

        public long TopupTickerValue
        {
            // Adds the top-up the tier gives for the largest possible bet to the shown ticker
            // value.
            get { return TickerValue + Tier.GetTopupForBet(long.MaxValue); }
        }

        public bool IsScalable
        {
            get { return Tier.IsScalable; }
        }

        public IEnumerable<IRequirement> Requirements
        {
            get { return Tier.Requirements; }
        }

        public bool DoesQualify(long totalBet)
        {
            return Tier.DoesQualify(totalBet);
        }

        public long GetScalingFactorForBet(long lineBet, int gameId)
        {
            return Tier.GetScalingFactorForBet(lineBet, gameId);
        }

        public long GetHighestScalingFactor()
        {
            // Uses the overload without a game id, with the largest possible line bet.
            return Tier.GetScalingFactorForBet(long.MaxValue);
        }
    }
}
