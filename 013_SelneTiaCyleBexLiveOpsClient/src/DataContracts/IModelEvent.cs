/*
 * Read-only event summary holding aggregate totals and the active-event list; members stay null
 * when their JSON key is absent.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Rest;
using CodeTitans.JSon;
using System.Collections;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.LiveOpsClient.DataContracts
{
    public interface IModelEvent
    {
        string IndexInstance { get; }

        /// <summary>
        /// A string, unlike the integer progress of each active event.
        /// </summary>
        string TotalProgressPercentage { get; }

        int? TotalCompletedAmount { get; }

        int? TotalOverallAmount { get; }

        int? TotalUncollectedRewards { get; }

        int? TotalUnseenCollectibles { get; }

        IEnumerable<IActiveEvents> ActiveEvents { get; }

    }

}
