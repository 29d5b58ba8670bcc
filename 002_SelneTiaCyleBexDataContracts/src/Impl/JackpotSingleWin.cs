/*
 * Reads the common win fields, then sets Type to Single, replacing the Default set by the base
 * Read.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotSingleWin : JackpotWin, IJackpotSingleWin
	{
		public override void Read(IJSonObject input)
		{
            base.Read(input);
            Type = JackpotWinType.Single;
        }
	}
}
