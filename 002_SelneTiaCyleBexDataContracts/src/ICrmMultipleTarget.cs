/*
 * Composite CRM target holding child targets and an award instruction that says which of them to
 * award.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmMultipleTarget : ICrmTarget
    {
        AwardInstruction TargetToAward { get; }
        IEnumerable<ICrmTarget> Targets { get; }
    }
}
