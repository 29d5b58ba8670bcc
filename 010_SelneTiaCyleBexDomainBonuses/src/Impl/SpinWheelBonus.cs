/*
 * Wraps a spin wheel bonus, asserting it has prizes and copying its prize values, prize details
 * and selected index once; Sort reorders the prize values.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.Core.Utils;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal sealed class SpinWheelBonus : ScheduledBonusDecorator, ISpinWheelBonusExtension
    {
        public SpinWheelBonus(ISpinWheelBonus bonus)
            : base(bonus)
        {
            Assert.HasContents(bonus.Prizes);

            Prizes = bonus.Prizes;
            SelectedPrizeIndex = bonus.SelectedPrizeIndex;
            PrizesArray = bonus.PrizesArray;
        }

        public IEnumerable<long> Prizes { get; private set; }

        public IEnumerable<ISpinWheelBonusPrize> PrizesArray { get; private set; }

        public int SelectedPrizeIndex { get; private set; }

        /// <summary>
        /// Each prize goes to the position named by the matching sortOrder entry, so prizes 10, 20,
        /// 30 with order 2, 0, 1 give 20, 30, 10. The assertion requires exactly one index per
        /// prize, and the result is a read-only view.
        /// </summary>
        public IList<long> Sort(IList<int> sortOrder)
        {
            var reorderedList = CollectionUtils.DefaultList<List<long>, long>(sortOrder.Count);
            var u = 0;

            foreach (long element in Prizes)
            {
                reorderedList[sortOrder[u++]] = element;
            }

            Assert.IsEqual(sortOrder.Count, u);

            return reorderedList.AsReadOnly();
        }
    }
}
