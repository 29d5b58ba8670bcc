/*
 * A fixed-value IJackpotTier that SAPJackpotPush returns as its WinningTier: qualifying bet 1,
 * maximum jackpot amount 0, name SAP, wins notified, position 0 and template type Sap. It holds no
 * state, so every instance gives the same answers.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class FakeSAPJackpotTier : IJackpotTier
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
            get { return "SAP"; }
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
            get { return JackpotTemplateType.Sap; }
        }
    }
}
