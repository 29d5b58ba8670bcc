/*
 * Reads a win through the in-game progressive base reader, then sets its Type to Sap.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class JackpotSapWin : InGameProgressiveJackpotWin
    {
        public override void Read(IJSonObject input)
        {
            base.Read(input);
            Type = JackpotWinType.Sap;
        }
    }
}
