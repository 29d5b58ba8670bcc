/*
 * Read-only response payload holding a sequence of quests.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    public interface IQuestsData
    {
        IEnumerable<IQuest> Quests { get; }
    }
}
