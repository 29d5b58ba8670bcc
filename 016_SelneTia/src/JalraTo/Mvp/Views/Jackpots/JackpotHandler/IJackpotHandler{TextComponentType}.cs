/*
 * Contract for showing jackpot values on a text component of generic type. It holds the current
 * bet, a replaceable text-update delegate, a cabinet texture and a set-only ticket object. It also
 * offers SetJackpotText with a force flag, and SwapJackpot.
 */
using System;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public interface IJackpotHandler<TextComponentType>
    {
        long CurrentBet { get; set; }

        Action<TextComponentType, string> UpdateTextFunction { get; set; }

        ComponentsReference ComponentReference { get; }

        GameObject TicketGameObject { set; }

        Texture CabinetTexture { get; set; }

        void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator, bool forceUpdate);
        void SwapJackpot();
    }
}
