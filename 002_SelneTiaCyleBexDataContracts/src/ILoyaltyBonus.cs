/*
 * A named loyalty bonus with an id and cells keyed by loyalty level id.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILoyaltyBonus
    {
        string BonusName { get; }

        string BonusId { get; }

        IEnumerable<ILoyaltyBonusCell> Cells { get; }
    }
}
