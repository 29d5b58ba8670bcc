/*
 * Reads an error-aware feature win update. Unlike BetPlacedData, a null input returns before
 * base.Read, and the user is built through Json.ToObject rather than a manual Read.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class FeatureTotalWinChangedData : ErrorableData, IFeatureTotalWinChangedData
    {
        private const string UserKey = "user";

        public IPlayer User { get; private set; }
        public override void Read(IJSonObject input)
        {
            if (input == null)
            {
                return;
            }

            base.Read(input);
            if (input.Contains(UserKey))
            {
                User = Json.ToObject<Player>(input[UserKey]);
            }
        }
    }
}
