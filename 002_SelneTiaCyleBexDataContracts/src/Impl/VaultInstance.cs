/*
 * Reads a vault instance id and value from JSON. Both keys are optional and default to 0 when
 * absent.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class VaultInstance : IJSonReadable, IVaultInstance
	{
		private const string IdKey = "id";
		private const string ValueKey = "value";

		public int Id { get; private set; }

		public long Value { get; private set; }

		public void Read(IJSonObject input)
		{
			if (input.Contains(IdKey))
			{
				Id = input[IdKey].Int32Value;
			}

			if(input.Contains(ValueKey))
			{
				Value = input[ValueKey].Int64Value;
			}
		}
	}
}
