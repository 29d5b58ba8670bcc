/*
 * Reads one entry of a multi-tier win's possible fixed wins: its type string, value, qualification
 * flag and an optional allocated item read from item_info. Every key is optional, and
 * AllocatedItem stays null when item_info is absent.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class PossibleFixedWin : IPossibleFixedWin
	{
		private const string TypeKey = "type";
		private const string ValueKey = "value";
		private const string IsQualifiedKey = "qualified";
		private const string AllocatedItemKey = "item_info";

		public string Type { get; private set; }

		public long Value { get; private set; }

		public bool IsQualified { get; private set; }

		public IAllocatedItem AllocatedItem { get; private set; }

		public void Read(IJSonObject input)
		{
			if(input.Contains(TypeKey))
			{
				Type = input[TypeKey].StringValue;
			}

			if(input.Contains(ValueKey))
			{
				Value = input[ValueKey].Int64Value;
			}

			if(input.Contains(IsQualifiedKey))
			{
				IsQualified = input[IsQualifiedKey].BooleanValue;
			}

			if (input.Contains(AllocatedItemKey))
			{
				AllocatedItem allocatedItem = new AllocatedItem();
				allocatedItem.Read(input[AllocatedItemKey]);

				AllocatedItem = allocatedItem;
			}
		}
	}
}
