/*
 * Reads a pushed message that carries an optional jackpot status and an optional win info. The
 * status timestamp is taken from the outer message through JackpotDataTimestampParser, not from
 * the nested jackpot object, and is passed to JackpotStatus before that object reads. A missing
 * key leaves the matching property null.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Jackpots.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class JackpotWinInfoPush : IJackpotWinInfoPush, IJSonReadable
    {
        private const string JackpotKey = "jackpot";
		private const string WinInfoKey = "win_info";

        public IJackpotStatus Jackpot { get; private set; }
        public IJackpotWinInfo WinInfo { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(JackpotKey))
            {
                var timestamp = JackpotDataTimestampParser.GetTimestamp(input);
                JackpotStatus jackpot = new JackpotStatus(timestamp);
                jackpot.Read(input[JackpotKey]);
                Jackpot = jackpot;
            }

            if (input.Contains(WinInfoKey))
            {
                JackpotWinInfo winInfo = new JackpotWinInfo();
                winInfo.Read(input[WinInfoKey]);
                WinInfo = winInfo;
            }
        }
    }
}
