/*
 * Reads a logged CRM action response: the base class reads its part first, then a Player is built
 * from the user key, only when the input is non-null and has that key.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class CrmActionLoggedData : ErrorableData, ICrmActionLoggedData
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
