/*
 * Single-tier progressive display: it writes the first in-game progressive tier into the parent's
 * cached Text component, instead of the GetSingleTierJackpot value the parent uses.
 */
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class SapJackpotHandler<TextComponentType> : SingleJackpotHandler<TextComponentType>
        where TextComponentType : Component
    {
        public override void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator)
        {
            var progressiveTiers = jackpotGameDecorator.GetInGameProgressiveTiers();

            var jackpotTier = progressiveTiers.ElementAt(0);

            SetTierValue(Text, jackpotTier);
        }
    }
}
