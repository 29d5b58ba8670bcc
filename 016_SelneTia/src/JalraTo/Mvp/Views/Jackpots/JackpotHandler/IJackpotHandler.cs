/*
 * Jackpot display handler. It exposes its components, reads and writes the cabinet texture, and
 * sets text from a jackpot game decorator. TicketGameObject is set-only, so it cannot be read back
 * through this interface.
 */
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public interface IJackpotHandler
    {
        ComponentsReference ComponentReference { get; }
        GameObject TicketGameObject { set; }
        Texture CabinetTexture { get; set; }

        void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator); // compatible with MultiGame Jackpots
    }
}
