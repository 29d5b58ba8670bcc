/*
 * Reads a coins target whose amount is a 64-bit integer. CoinsAmount stays 0 when coins_amount is
 * absent, and Type is set after base.Read resets it.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmCoinsTarget : CrmTarget, ICrmCoinsTarget
	{
		private const string CoinsAmountKey = "coins_amount";

		public long CoinsAmount { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.CoinsCrmTarget;
			if (input.Contains(CoinsAmountKey))
			{
				CoinsAmount = input[CoinsAmountKey].Int64Value;
			}
		}
	}
}
