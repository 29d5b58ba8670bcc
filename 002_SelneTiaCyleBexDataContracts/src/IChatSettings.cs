/*
 * Chat settings that hold only the list of reasons offered when reporting.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IChatSettings
    {
        IEnumerable<IReportingReason> ReportingReasons { get; }
    }
}
