/*
 * Reads a coin denomination from a positional JSON array, where each element's index, not a key,
 * decides which property it fills. The order is amount, available-from, available-to, visibility,
 * bet multiplier, then bet-up index.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
	public class CoinDenomination : ICoinDenomination, IJSonReadable
	{
		#region Properties

		public int Amount{get; private set;}
		public int AvailableFrom{get; private set;}
		public int AvailableTo{get; private set;}
		public bool IsVisble{get; private set;}
		public float? BetMultiplier{get; private set;}
		public int? BetUpIndex{get; private set;}

		#endregion

		#region Methods
		/// <summary>
		/// Member order is the wire order; reordering these members silently shifts which array
		/// element sets which property.
		/// </summary>
		private enum CoinDenomField
		{
			Amount,
			AvailableFrom,
			AvailableTo,
			IsVisible,
			BetMultiplier,
			BetUpIndex,
		}
		#endregion

		#region IJSonReadable implementation

		public  void Read ( IJSonObject input )
		{


			// Non-array input leaves every property at its default.
			if( input.IsArray )
			{
				var i = 0;

				foreach( var obj in input.ArrayItems )
				{
					// Elements past the sixth match no case and are skipped.
					switch( (CoinDenomField)i )
					{
						case CoinDenomField.Amount:
							Amount = obj.Int32Value;
							break;
						case CoinDenomField.AvailableFrom:
							AvailableFrom = obj.Int32Value;
							break;
						case CoinDenomField.AvailableTo:
							AvailableTo = obj.Int32Value;
							break;
						case CoinDenomField.IsVisible:
							IsVisble = obj.BooleanValue;
							break;
						case CoinDenomField.BetMultiplier:
							BetMultiplier = obj.SingleValue;
							break;
						case CoinDenomField.BetUpIndex:
							BetUpIndex = obj.Int32Value;
							break;
					}

					i++;
				}
			}
		}

		#endregion
	}
}
