using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
   /// <summary>
   /// Current jackpot value and tier statuses for one template.
   /// </summary>
   public interface IJackpotStatus
   {
      int TemplateId { get; }

      /// <summary>
        /// Starting fund contains the value of the jackpot before it was modified by a big win.
        /// </summary>
      long StartingFund { get; }

      /// <summary>
      /// Compared with StartingFund, shows the change since the fund was set.
      /// </summary>
      long Value { get; }

      /// <summary>
      /// One status per tier, matched by Position.
      /// </summary>
      ICollection<IJackpotTierStatus> JackpotTierStatuses { get; }

      bool IsScalable { get; }

      /// <summary>
      /// This field should always be set, except for cases where a jackpot status is sent with a jackpot update
      /// as a server response to a collect jackpot request.
      /// Computed as UTC since 1970/01/01.
      /// </summary>
      Nullable<DateTime> Timestamp { get; }
   }
}
