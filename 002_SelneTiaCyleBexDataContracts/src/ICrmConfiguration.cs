/*
 * CRM client settings: action and promotion URLs, an interval, a queue cap, and an optional
 * availability value.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmConfiguration
    {
        string CrmActionUrl { get; }
        string PromotionUrl { get; }

        int IntervalTime { get; }

        int MaxCrmQueue { get; }

        Nullable<int> AvailableFor { get; }
    }
}
