/*
 * Reads an account-deactivation reply: the base reader runs first, then "deactivated" is read if
 * present. Deactivated stays false when input is null or the key is missing.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class PlatformAccountDeactivatedData : ErrorableData, IPlatformAccountDeactivatedData
    {
        public bool Deactivated { get; private set; }

        private const string DeactivatedKey = "deactivated";

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            if (input != null)
            {
                if (input.Contains(DeactivatedKey))
                {
                    Deactivated = input[DeactivatedKey].BooleanValue;
                }
            }
        }
    }
}
