/*
 * Read-only view of one entry in an event summary's active-event list; every member is nullable,
 * so a key that is missing or null in the received JSON leaves it null.
 */
using System;
using SelneTia.CyleBex.Infrastructure.Rest;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.LiveOpsClient.DataContracts
{
    public interface IActiveEvents
    {
        int? Id { get; }

        int? ProgressPercentage { get; }

        int? CompletedAmount { get; }

        int? OverallAmount { get; }

        string EventInstance { get; }

        string EventButtonUrl { get; }

        int? EventButtonWidth { get; }

        int? EventButtonHeight { get; }

        string EventNotificationUrl { get; }

        int? EventNotificationWidth { get; }

        int? EventNotificationHeight { get; }

        /// <summary>
        /// Holds a UTC time that the reading class builds from epoch seconds.
        /// </summary>
        DateTime? EndDate { get; }

        int? UncollectedRewards { get; }

        int? TotalUnseenCollectibles { get; }

    }

}
