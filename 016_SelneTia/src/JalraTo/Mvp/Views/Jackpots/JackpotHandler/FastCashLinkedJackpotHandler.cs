/*
 * Sets up the linked jackpot handler with two shared tiers, Grand and Super, which map to tier ids
 * -2 and -1.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class FastCashLinkedJackpotHandler<TextComponentType> : LinkedJackpotHandler<TextComponentType>
        where TextComponentType : Component
    {
        protected override int NumberOfJackpotShared => 2;

        protected override string[] PopulateSharedJackpotId()
        {
            return new[] {"Grand", "Super"};
        }
    }
}
