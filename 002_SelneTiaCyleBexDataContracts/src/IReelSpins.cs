/*
 * One spin record: the spins left and its side reel prizes.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IReelSpins
    {
        int SpinsLeft { get; }

        ICollection<IReelPrize> SideReelPrizes { get; }
    }
}
