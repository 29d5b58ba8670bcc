/*
 * Missions response: a mission collection, with error data inherited from IErrorableData.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    public interface IMissionsData : IErrorableData
    {
        ICollection<IMission> Missions { get; }
    }

}
