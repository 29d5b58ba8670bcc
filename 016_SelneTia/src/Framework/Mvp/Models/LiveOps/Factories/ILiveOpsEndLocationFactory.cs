/*
 * Factories that build end locations from a source of type T, either one per call or as a
 * sequence; T is contravariant in both.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;

namespace SelneTia.Framework.Mvp.Models.LiveOps.Factories
{
    public interface ILiveOpsEndLocationFactory<in T>
    {
        ILiveOpsEndLocation Create(T instance);
    }
    
    public interface ILiveOpsMultiEndLocationFactory<in T>
    {
        IEnumerable<ILiveOpsEndLocation> CreateMany(T instance);
    }
}
