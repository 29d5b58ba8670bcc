/*
 * Reads the required show key into the Show flag, with no presence check.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LoyaltyConfiguration : ILoyaltyConfiguration
    {
        public bool Show { get; private set; }

        public void Read(IJSonObject input)
        {
            Show = input["show"].BooleanValue;
        }
    }
}
