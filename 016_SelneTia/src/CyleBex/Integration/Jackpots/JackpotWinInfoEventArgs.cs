/*
 * Carries a jackpot win-info push to WinInfoReceived handlers, and exposes it through WinInfo,
 * which is read-only after construction.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Integration.Jackpots
{
    public class JackpotWinInfoEventArgs : EventArgs
    {
        public IJackpotWinInfoPush WinInfo { get; private set; }

        public JackpotWinInfoEventArgs(IJackpotWinInfoPush winInfo)
        {
            WinInfo = winInfo;
        }
    }
}
