/*
 * A fixed-value IJackpotTier that SingleJackpotPush, and therefore also the mystery-gift push,
 * returns as WinningTier: qualifying bet 1, maximum amount 0, name SINGLE, wins notified, position
 * 0 and template type Single. It has no state.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class FakeSingleJackpotTier : IJackpotTier
    {
        public long QualifyingBet
        {
            get { return 1; }
        }

        public long MaxJackpotAmount
        {
            get { return 0; }
        }

        public string Name
        {
            get { return "SINGLE"; }
        }

        public bool NotifyWins
        {
            get { return true; }
        }

        public int Position
        {
            get { return 0; }
        }

        public JackpotTemplateType Type
        {
            get { return JackpotTemplateType.Single; }
        }
    }
}
