/*
 * Extension helpers that work out a jackpot tier's ticker value for a game and bet, either from
 * the decorator's own ticker fields or from the underlying tier's current value plus a bet top-up.
 */
using System;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.JalraTo.Core.Extensions.Framework
{
    public static class JackpotTierDecoratorExtensions
    {
        public static long GetInterpolatedTickerValue(this IJackpotTierDecorator decorator,
            int gameId, long betLevel = long.MaxValue, bool addBetTopup = true)
        {
            // Starts from TopupTickerValue or TickerValue and applies the bet scaling factor only
            // when the decorator is scalable, so betLevel and gameId go unused otherwise.
            var tickerValue = addBetTopup ? decorator.TopupTickerValue : decorator.TickerValue;

            if (decorator.IsScalable)
                tickerValue *= decorator.GetScalingFactorForBet(betLevel, gameId);

            return tickerValue;
        }

        public static long GetCurrentTickerValue(this IJackpotTierDecorator decorator, int gameId, long betLevel = Int64.MaxValue, bool addBetTopup = true)
        {
            var tier = decorator.Tier;
            var tickerValue = tier.CurrentValue;

            // The top-up is added before scaling, so with a value of 100, a top-up of 20 and a
            // factor of 2 the result is 240, not 220.
            if (addBetTopup)
                tickerValue += tier.GetTopupForBet(betLevel, gameId);

            if (tier.IsScalable)
                tickerValue *= tier.GetScalingFactorForBet(betLevel, gameId);

            return tickerValue;
        }
    }
}
