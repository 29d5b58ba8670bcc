/*
 * Extension helpers that read a jackpot game decorator to decide whether the game shows more than
 * one jackpot ticker and which kind of jackpot link it uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.JalraTo.Core.Extensions.Framework
{
    public static class JackpotGameDecoratorExtensions
    {
        /// <summary>
        /// True when the game is linked, or when it has multi-tier jackpots with more than one
        /// in-game progressive tier; a multi-tier game with exactly one such tier gives false
        /// unless it is linked.
        /// </summary>
        public static bool HasMultipleTickers(this IJackpotGameDecorator jackpotGameDecorator)
        {
            return (jackpotGameDecorator.HasJackpotsOfType(JackpotTemplateType.MultiTier) &&
                    jackpotGameDecorator.GetInGameProgressiveTiers().Count() > 1) || jackpotGameDecorator.IsLinked;
        }

        public static LinkType GetLinkType(this IJackpotGameDecorator jackpotGameDecorator)
        {
            var tickers = new List<LinkType>();
            // Enum.GetValues lists the values sorted by their underlying number, so the second
            // match is the second-lowest matching value.
            foreach (LinkType type in Enum.GetValues(typeof(LinkType)))
            {
                if (jackpotGameDecorator.HasJackpotLinksOfType(type))
                    tickers.Add(type);
            }

            // With two or more matches the second match is returned, with one match that one, and
            // with none LinkType.None.
            if (tickers.Count > 1) return tickers[1];
            if (tickers.Count > 0) return tickers[0];
            return LinkType.None;
        }
    }
}
