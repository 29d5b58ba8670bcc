/*
 * Adds a display amount and a ready check to the shared bonus fields.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class FacebookConnectBonus : Bonus, IFacebookConnectBonus
	{
		public new const string TypeId = "facebook_connect_bonus";

		private const string DisplayAmountKey = "display_amount";

		public bool IsReady
		{
			// Ready needs a positive amount and no collection. Amount 500 with IsCollected false
			// gives true; Amount 0 gives false.
			get { return Amount > 0 && !IsCollected; }
		}

		public long DisplayAmount { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			// Without the key, DisplayAmount keeps its default of 0.
			if(input.Contains(DisplayAmountKey))
			{
				DisplayAmount = input[DisplayAmountKey].Int64Value;
			}
		}
	}
}
