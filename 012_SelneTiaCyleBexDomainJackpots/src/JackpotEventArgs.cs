/*
 * Event data carrying the jackpot that the event concerns, set at construction.
 */
using System;

namespace SelneTia.CyleBex.Domain.Jackpots
{
    public class JackpotEventArgs : EventArgs
    {
        public JackpotEventArgs(IJackpot jackpot)
        {
            Jackpot = jackpot;
        }

        public IJackpot Jackpot { get; private set; }
    }
}
