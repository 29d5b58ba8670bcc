/*
 * Target action carrying the game configurations it allocates.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    public interface ILiveOpsAllocatedItemTargetAction : ILiveOpsTargetAction
    {
        IEnumerable<IGameConfiguration> Games { get; }
    }
}
