/*
 * Reads an error-aware bet placement reply and, when a user object is present, a Player built from
 * it; here base.Read runs before the input null check.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class BetPlacedData : ErrorableData, IBetPlacedData
    {
        private const string UserKey = "user";

        public IPlayer User { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);
            if (input != null && input.Contains(UserKey))
            {
                var user = new Player();
                user.Read(input[UserKey]);
                User = user;
            }
        }
    }
}
