/*
 * Reorders a spin wheel's prizes: the prize at position n is written to slot sortOrder[n], and the
 * result is returned read-only.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.Core.Utils;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Bonuses.v2
{
    public static class SpinWheelBonusExtensions
    {
        public static IList<long> Sort(this ISpinWheelBonus bonus, IList<int> sortOrder)
        {
            var sortedList = CollectionUtils.DefaultList<List<long>, long>(sortOrder.Count);
            var index = 0;
            
            foreach (var prize in bonus.Prizes)
            {
                // Prizes [10, 20, 30] with sortOrder [2, 0, 1] become [20, 30, 10].
                sortedList[sortOrder[index++]] = prize;
            }

            // Asserts that there were exactly as many prizes as sortOrder entries.
            Assert.IsEqual(sortOrder.Count, index);
            return sortedList.AsReadOnly();
        }
    }
}
