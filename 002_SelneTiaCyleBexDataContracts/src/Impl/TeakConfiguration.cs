/*
 * Reads the required teak_enabled flag and teak_secret string, with no presence or null checks on
 * either key.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class TeakConfiguration : ITeakConfiguration
    {
        public bool TeakEnabled { get; private set; }

        public string TeakSecret { get; private set; }

        public void Read(IJSonObject input)
        {
            TeakEnabled = input["teak_enabled"].BooleanValue;
            TeakSecret = input["teak_secret"].StringValue;
        }
    }
}
