/*
 * A fixed-value IJackpotTier used as the winning tier by both WapJackpotPush and
 * WalkingDeadJackpotPush: qualifying bet 1, maximum amount 0, name WAP, wins notified, position 0
 * and template type Wap.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Notifications
{
    internal class WapJackpotTier : IJackpotTier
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
            get { return "WAP"; }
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
            get { return JackpotTemplateType.Wap; }
        }
    }
}
