/*
 * Target action carrying a sequence of game configurations; the sequence is stored as passed, not
 * copied or enumerated.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsAllocatedItemTargetAction : ILiveOpsAllocatedItemTargetAction
    {
        public LiveOpsAllocatedItemTargetAction(IEnumerable<IGameConfiguration> games)
        {
            Games = games;
        }

        public IEnumerable<IGameConfiguration> Games { get; private set; }
    }
}
