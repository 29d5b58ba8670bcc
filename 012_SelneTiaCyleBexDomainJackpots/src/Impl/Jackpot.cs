/*
 * Holds a jackpot's template and its latest status. Update replaces the status wholesale, while
 * UpdateWinningJackpot merges an incoming status into the current one. The merge takes the
 * top-level values from the incoming status and then rebuilds the tier statuses by position, using
 * ToTypeMap to read each tier's type from the template. UpdateWinningJackpot has no effect until
 * Update has set a first status.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Domain.Jackpots.Impl
{
    internal class Jackpot : IJackpot
    {
        public Jackpot(DataContracts.IJackpotTemplate template)
        {
            Template = template;
        }

        public DataContracts.IJackpotTemplate Template { get; private set; }

        public DataContracts.IJackpotStatus Status { get; private set; }

        public void Update(DataContracts.IJackpotStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// The merged tier list follows the order and positions of the current status, so a tier
        /// that appears only in the incoming status is dropped.
        /// </summary>
        public void UpdateWinningJackpot(DataContracts.IJackpotStatus status)
        {
            if (Status == null)
            {
                return;
            }

            // Starts with the current tiers, so the early returns below change only the top-level
            // values.
            var jackpotStatus = new JackpotStatus
                                {
                                    Value = status.Value,
                                    StartingFund = status.StartingFund,
                                    TemplateId = status.TemplateId,
                                    IsScalable = status.IsScalable,
                                    Timestamp = status.Timestamp,
                                    JackpotTierStatuses = Status.JackpotTierStatuses
                                };

            if (status.JackpotTierStatuses == null)
            {
                Status = jackpotStatus;
                return;
            }

            // An empty map means the template is none of the three kinds ToTypeMap recognises, and
            // the current tiers are then kept unchanged.
            var updateTypeMap = ToTypeMap(Template);

            if (updateTypeMap.Count == 0)
            {
                Status = jackpotStatus;
                return;
            }

            // ToDictionary throws if the incoming status repeats a position.
            var updateStatusMap = status.JackpotTierStatuses.ToDictionary(arg => arg.Position, arg => arg);

            jackpotStatus.JackpotTierStatuses = new List<DataContracts.IJackpotTierStatus>();

            foreach (var jackpotTierStatus in Status.JackpotTierStatuses)
            {
                // The indexer throws KeyNotFoundException if a current tier position is missing
                // from the template. For example, with template positions 1 TieredMystery and 2 of
                // another type, and an update holding both positions, position 1 keeps its current
                // status and position 2 takes the update's entry.
                if (updateTypeMap[jackpotTierStatus.Position] == DataContracts.JackpotTemplateType.TieredMystery)
                {
                    jackpotStatus.JackpotTierStatuses.Add(jackpotTierStatus);
                    continue;
                }

                if (!updateStatusMap.ContainsKey(jackpotTierStatus.Position))
                {
                    jackpotStatus.JackpotTierStatuses.Add(jackpotTierStatus);
                    continue;
                }

                jackpotStatus.JackpotTierStatuses.Add(updateStatusMap[jackpotTierStatus.Position]);
            }

            Status = jackpotStatus;
        }

        /// <summary>
        /// Mutable status object that UpdateWinningJackpot builds as the merge result.
        /// </summary>
        private class JackpotStatus : DataContracts.IJackpotStatus
        {
            public JackpotStatus()
            {
            }

            public ICollection<DataContracts.IJackpotTierStatus> JackpotTierStatuses { get; set; }

            public long StartingFund { get; set; }

            public int TemplateId { get; set; }

            public long Value { get; set; }

            public bool IsScalable { get; set; }

            public System.DateTime? Timestamp { get; set; }
        }

        /// <summary>
        /// Maps each tier position to its type. The template is checked as IJackpotSapTemplate,
        /// then IJackpotWapTemplate, then IJackpotMultiTierTemplate, and the first match wins.
        /// Duplicate tier positions throw.
        /// </summary>
        private static IDictionary<int, DataContracts.JackpotTemplateType> ToTypeMap(DataContracts.IJackpotTemplate template)
        {
            var sapTemplate = template as DataContracts.IJackpotSapTemplate;
            if (sapTemplate != null)
            {
                return sapTemplate.Tiers.ToDictionary(arg => arg.Position, arg => arg.Type);
            }

            var wapTemplate = template as DataContracts.IJackpotWapTemplate;
            if (wapTemplate != null)
            {
                return wapTemplate.Tiers.ToDictionary(arg => arg.Position, arg => arg.Type);
            }

            var mtjTemplate = template as DataContracts.IJackpotMultiTierTemplate;
            if (mtjTemplate != null)
            {
                return mtjTemplate.Tiers.ToDictionary(arg => arg.Position, arg => arg.Type);
            }

            return new Dictionary<int, DataContracts.JackpotTemplateType>();
        }
    }
}
