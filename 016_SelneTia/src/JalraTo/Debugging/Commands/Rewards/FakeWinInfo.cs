/*
 * A fake reward bonus win info. The bonus type comes from the constructor, while the user and the
 * prize list are created on first read and then reused. Prizes holds a single FakePrize worth
 * 100000 coins.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Rewards
{
    internal class FakeWinInfo : IRewardBonusWinInfo
    {
        IRewardBonusWinningUser _user;
        readonly BonusType _type;
        List<ICoinRewardPrizeValue> _prizes;


        public FakeWinInfo(BonusType type)
        {
            _type = type;
        }


        public IRewardBonusWinningUser User
        {
            get { return _user ?? (_user = new FakeUser()); }
        }

        public BonusType Type
        {
            get { return _type; }
        }

        public IEnumerable<ICoinRewardPrizeValue> Prizes
        {
            // The list is built once, so callers that enumerate it repeatedly get the same
            // FakePrize instance.
            get { return _prizes ?? (_prizes = new List<ICoinRewardPrizeValue> {new FakePrize()}); }
        }
    }
}
