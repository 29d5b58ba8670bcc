/*
 * Immutable carrier that passes a jackpot display type into the jackpot-win state's
 * initialisation. It is set once in the constructor.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.CashmanRewards.Presenters.Jackpots
{
    public class JackpotWinPayload
    {
        private readonly JackpotDisplayType _jackpotDisplayType;

        public JackpotWinPayload(JackpotDisplayType jackpotDisplayType)
        {
            _jackpotDisplayType = jackpotDisplayType;
        }

        public JackpotDisplayType JackpotDisplayType
        {
            get { return _jackpotDisplayType; }
        }
    }
}
