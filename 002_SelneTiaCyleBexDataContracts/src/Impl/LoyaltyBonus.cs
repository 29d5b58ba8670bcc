/*
 * Reads a loyalty bonus with a name, an optional id and a required array of cells, each parsed
 * into a LoyaltyBonusCell.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class LoyaltyBonus : ILoyaltyBonus
	{
		/// <summary>
		/// Created once and only appended to, so calling Read twice on one instance puts the second
		/// set of cells after the first.
		/// </summary>
		private readonly List<ILoyaltyBonusCell> _cells = new List<ILoyaltyBonusCell>();

		public string BonusName { get; private set; }
		public string BonusId { get; private set; }

		public IEnumerable<ILoyaltyBonusCell> Cells
		{
			get { return _cells; }
		}

		public void Read(IJSonObject input)
		{
			BonusName = input["bonus_name"].StringValue;

			if (input.Contains("bonus_id"))
			{
				BonusId = input["bonus_id"].StringValue;
			}

			// Cells keep the JSON order.
			foreach (IJSonObject subnode in input["cells"].ArrayItems)
			{
				var cell = new LoyaltyBonusCell();
				cell.Read(subnode);

				_cells.Add(cell);
			}
		}
	}
}
