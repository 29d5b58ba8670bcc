/*
 * A fixed coin prize that FakeWinInfo puts in its prize list; both Value and MultipliedValue are
 * 100000 and the type is Coins.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Rewards
{
    internal class FakePrize : ICoinRewardPrizeValue
    {
        public FakePrize()
        {
        }

        public long Value
        {
            get { return 100000; }
            // The setter discards whatever is assigned, so Value always reads 100000.
            set { }
        }

        public long MultipliedValue
        {
            get { return 100000; }
        }

        public RewardPrizeType Type
        {
            get { return RewardPrizeType.Coins; }
        }

        /// <summary>
        /// The private setter is never called in this class, so the property keeps its default of
        /// false.
        /// </summary>
        public bool ShowWinPopup { get; private set; }
    }
}
