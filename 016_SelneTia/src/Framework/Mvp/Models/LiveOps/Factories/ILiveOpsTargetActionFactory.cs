/*
 * Factories that build target actions from a source of type T, either singly or as a sequence;
 * with the in modifier, a factory for a base type also serves derived types.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

namespace SelneTia.Framework.Mvp.Models.LiveOps.Factories
{
    public interface ILiveOpsTargetActionFactory<in T>
    {
        ILiveOpsTargetAction Create(T instance);
    }
    
    public interface ILiveOpsMultiTargetActionFactory<in T>
    {
        IEnumerable<ILiveOpsTargetAction> CreateMany(T instance);
    }
}
