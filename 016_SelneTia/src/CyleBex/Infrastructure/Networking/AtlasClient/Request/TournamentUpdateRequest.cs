/*
 * Holds the options for a tournament update. Null UserId, TierValue or TemplateIds means that
 * field is left out, while IncludeWins is always set.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public class TournamentUpdateRequest
    {
        #region .ctors

        public TournamentUpdateRequest()
        {

        }

        #endregion //.ctors
        
        #region Properties

        public int? UserId { get; set; } 

        public float? TierValue { get; set; }

        public IEnumerable<int> TemplateIds { get; set; }

        public bool IncludeWins { get; set; }

        #endregion //Properties
    }
}
