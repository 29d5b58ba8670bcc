/*
 * Extends JackpotWin with the game, multiplier, tier position and GDK session of an in-game
 * progressive jackpot win, reading its own keys after the base class has read the shared ones.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class InGameProgressiveJackpotWin : JackpotWin, IInGameProgressiveJackpotWin
    {
        private const string GameIdKey = "game_id";
        private const string MultiplierKey = "multiplier";
        private const string TierPositionKey = "tier_position";
        private const string GdkSessionIdKey = "gdk_session_id";

        public int GameId { get; private set; }
        public int Multiplier{ get; private set; }
        public int TierPosition { get; private set; }
        public string GdkSessionId { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            // GameId and TierPosition stay 0 when absent.
            if (input.Contains(GameIdKey))
            {
                GameId = input[GameIdKey].Int32Value;
            }
            // Set to 1 before reading, so a missing multiplier means 1 rather than 0; this also
            // resets it on a reused instance.
            Multiplier = 1;
            if (input.Contains(MultiplierKey))
            {
                Multiplier = input[MultiplierKey].Int32Value;
            }
            if (input.Contains(TierPositionKey))
            {
                TierPosition = input[TierPositionKey].Int32Value;
            }
            if (input.Contains(GdkSessionIdKey))
            {
                GdkSessionId = input[GdkSessionIdKey].StringValue;
            }
        }
    }
}
