/*
 * One lightning tier: id, name, an integer From value, a badge and its milestones.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILightningTier
    {
        int Id { get; }
        string Name { get; }
        int From { get; }
        IBadge Badge { get; }
        IEnumerable<ILightningMilestone> Milestones { get; }
    }
}
