/*
 * The fixed winning user returned by FakeWinInfo.User. Every property is a constant string, so all
 * instances are interchangeable.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Rewards
{
    internal class FakeUser : IRewardBonusWinningUser
    {
        public string GameAccountId
        {
            get { return "bingo"; }
        }

        public string Name
        {
            get { return "1234567"; }
        }

        public string Image
        {
            get { return "http://placekitten.com/g/200/200"; }
        }
    }
}
