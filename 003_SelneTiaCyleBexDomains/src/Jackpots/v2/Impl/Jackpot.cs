/*
 * Models one jackpot built from a template. The constructor creates one tier object per position
 * that the template type defines, held by position in a dictionary that GetTier, the enumerator
 * and UpdateTiers all read. Status updates pass through ShouldUpdate, which keeps the newest
 * timestamp seen so older or equal ones are ignored, and the Status setter then pushes the values
 * down to the tiers. Assigned games are kept in Games and mirrored into every tier, and
 * UpdateWinningJackpot merges a win status into the current one instead of replacing it outright.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Domains.Jackpots.v2.Impl
{
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.DataContracts;

    internal class Jackpot : IJackpot
    {
        public IJackpotTemplate Template { get; private set; }

        private IJackpotStatus _status;
        /// <summary>
        /// Every assignment, whether from Update or UpdateWinningJackpot, forwards the new status
        /// to the tiers; the getter only returns the stored value.
        /// </summary>
        public IJackpotStatus Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
                UpdateTiers(_status);
            }
        }

        public bool IsLinked
        {
            get
            {
                // Linked means two or more assigned games; a jackpot with exactly one game reports
                // false.
                return Games.Count > 1;
            }
        }

        public bool HasGames
        {
            get { return Games.Count > 0; }
        }

        /// <summary>
        /// Keyed by tier position and filled only by CreateTiers during construction; UpdateTiers
        /// and GetTier rely on each template position being present.
        /// </summary>
        private IDictionary<int, IMutableTier> Tiers = new Dictionary<int, IMutableTier>();
        /// <summary>
        /// Maps game id to that game's template for this jackpot; JackpotManager reads its keys to
        /// find jackpots shared by a set of games.
        /// </summary>
        public readonly IDictionary<int, IGameJackpotTemplate> Games = new Dictionary<int, IGameJackpotTemplate>();

        /// <summary>
        /// Starting at MinValue lets the first timestamped status through.
        /// </summary>
        private DateTime _lastUpdated = DateTime.MinValue;

        public Jackpot(IJackpotTemplate template)
        {
            Template = template;
            // Tiers must exist before any status arrives, because UpdateTiers indexes them
            // directly.
            CreateTiers();
        }

        public void Update(IJackpotStatus status)
        {
            if (ShouldUpdate(status))
            {
                this.Status = status;
            }
        }

        /// <summary>
        /// Accepts a non-null status whose timestamp is strictly newer and records it, accepts an
        /// untimestamped status without touching _lastUpdated, and rejects null, older or equal
        /// timestamps. Because accepting advances the clock, a call here consumes the timestamp:
        /// after 10:00 is recorded, another 10:00 status is rejected and 10:01 passes.
        /// </summary>
        private bool ShouldUpdate(IJackpotStatus status)
        {
            bool shouldUpdate = status != null &&
                status.Timestamp.HasValue &&
                (status.Timestamp > _lastUpdated);

            if (shouldUpdate)
            {
                _lastUpdated = status.Timestamp.Value;
            }
            else if (status != null && status.Timestamp == null)
            {
                return true;
            }

            return shouldUpdate;
        }

        /// <summary>
        /// Carrier for the merged status that UpdateWinningJackpot builds.
        /// </summary>
        private class JackpotStatus : IJackpotStatus
        {
            public ICollection<IJackpotTierStatus> JackpotTierStatuses { get; set; }
            public long StartingFund { get; set; }
            public int TemplateId { get; set; }
            public long Value { get; set; }
            public bool IsScalable { get; set; }
            public DateTime? Timestamp { get; set; }
        }

        /// <summary>
        /// Lets a single-tier jackpot hand its top-level values to tier 0 as a tier status.
        /// </summary>
        private class TierStatus : IJackpotTierStatus
        {
            public bool IsQualified { get; set; }
            public int Position { get; set; }
            public long StartingFund { get; set; }
            public string TierName { get; set; }
            public long Value { get; set; }
        }

        /// <summary>
        /// Does nothing until a regular status has set Status, because the merge copies the tier
        /// list and IsScalable from the current status.
        /// </summary>
        public void UpdateWinningJackpot(IJackpotStatus status)
        {
            if (Status == null)
            {
                return;
            }

            if (!ShouldUpdate(status))
            {
                return;
            }

            // Top-level value, starting fund, template id and timestamp come from the win; the
            // tier list and IsScalable are kept from the current status.
            var cleanedStatus = new JackpotStatus
            {
                Value = status.Value,
                StartingFund = status.StartingFund,
                TemplateId = status.TemplateId,
                JackpotTierStatuses = Status.JackpotTierStatuses,
                IsScalable = Status.IsScalable,
                Timestamp = status.Timestamp
            };

            IDictionary<int, JackpotTemplateType> typeMap;
            // typeMap is only built when the win carries tier statuses; with no tier statuses, or
            // a template without tier definitions, only the top-level fields are replaced.
            if (status.JackpotTierStatuses == null || (typeMap = ToTypeMap(Template)).Count == 0)
            {
                Status = cleanedStatus;
                return;
            }

            // ToDictionary throws if the win repeats a position.
            var indexedTierStatusUpdates = status.JackpotTierStatuses.ToDictionary (arg => arg.Position, arg => arg);
            cleanedStatus.JackpotTierStatuses = new List<IJackpotTierStatus> ();
            // Walking the current tiers keeps their order and count; positions present only in the
            // win are not added.
            foreach (var current in Status.JackpotTierStatuses)
            {
                // Tiers typed MajorJackpot keep their current status even when the win carries
                // one. Example: current positions 0, 1, 2, win has 1 and 2, position 2 is
                // MajorJackpot, giving 0 current, 1 from win, 2 current.
                if (typeMap[current.Position] != JackpotTemplateType.MajorJackpot && indexedTierStatusUpdates.ContainsKey(current.Position))
                {
                    cleanedStatus.JackpotTierStatuses.Add (indexedTierStatusUpdates[current.Position]);
                }
                else
                {
                    cleanedStatus.JackpotTierStatuses.Add (current);
                }
            }
            
            Status = cleanedStatus;
        }

        public ITier GetTier(int position)
        {
            if (!Tiers.ContainsKey(position))
            {
                // The message names the position and template id, which the plain dictionary
                // exception would not.
                throw new KeyNotFoundException("No Jackpot Tier for position " + position + " for template " +
                    Template.Id + "\n");
            }

            return Tiers[position];
        }

        public void AssignGame(int id, IGameJackpotTemplate template)
        {
            // A game template for another jackpot is logged and ignored; reassigning an existing
            // game id overwrites its entry.
            if (template.Id != Template.Id)
            {
                Log.Info(this, "Cannot assign game to jackpot due to template id mismatch. Given {0}, expected {1}", template.Id, Template.Id);
                return;
            }

            Games[id] = template;
            foreach (var tier in Tiers.Values)
            {
                tier.AssignGame(id, template);
            }
        }

        public void UnassignGame(int id)
        {
            // Tiers are told only when the game was really assigned.
            if (Games.Remove(id))
            {
                foreach (var tier in Tiers.Values)
                {
                    tier.UnassignGame(id);
                }
            }
        }

        /// <summary>
        /// Mirrors CreateTiers, so every yielded position exists; tiers come out in template order
        /// and unknown types yield none.
        /// </summary>
        public IEnumerator<ITier> GetEnumerator()
        {
            switch (Template.Type)
            {
                case JackpotTemplateType.MiniJackpot:
                    yield return GetTier(0);
                    break;
                case JackpotTemplateType.MultiTierJackpot:
                    var mj = Template as IJackpotMultiTierTemplate;
                    foreach (var tier in mj.Tiers)
                    {
                        yield return GetTier(tier.Position);
                    }
                    break;
                case JackpotTemplateType.MajorJackpot:
                case JackpotTemplateType.PremiumCarousel:
                case JackpotTemplateType.LightningLink:
                    var iplTemplate = Template as IInGameProgressiveJackpotTemplate;
                    foreach (var tier in iplTemplate.Tiers)
                    {
                        yield return GetTier(tier.Position);
                    }
                    break;
                default:
                    yield break;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #region Helpers

        /// <summary>
        /// Duplicate template positions overwrite the earlier tier; unknown types create none.
        /// </summary>
        private void CreateTiers()
        {
            switch (Template.Type)
            {
                case JackpotTemplateType.MiniJackpot:
                    Tiers[0] = new Impl.JackpotTier(Template, 0);
                    break;
                case JackpotTemplateType.MultiTierJackpot:
                    var mj = Template as IJackpotMultiTierTemplate;
                    foreach (var tier in mj.Tiers)
                    {
                        Tiers[tier.Position] = new Impl.JackpotTier(Template, tier.Position);
                    }
                    break;
                case JackpotTemplateType.MajorJackpot:
                case JackpotTemplateType.PremiumCarousel:
                case JackpotTemplateType.LightningLink:
                    var iplTemplate = Template as IInGameProgressiveJackpotTemplate;
                    foreach (var tier in iplTemplate.Tiers)
                    {
                        Tiers[tier.Position] = new Impl.JackpotTier(Template, tier.Position);
                    }
                    break;
            }
        }

        /// <summary>
        /// A mini jackpot gets a tier status built at position 0 from top-level values; the other
        /// types forward each tier status by position, which must already exist in Tiers.
        /// </summary>
        private void UpdateTiers(IJackpotStatus status)
        {
            switch (Template.Type)
            {
                case JackpotTemplateType.MiniJackpot:
                    var tierStatus = new TierStatus
                    {
                        Value = status.Value,
                        Position = 0,
                        StartingFund = status.StartingFund
                    };
                    Tiers[0].Update(tierStatus);
                    break;
                case JackpotTemplateType.MultiTierJackpot:
                case JackpotTemplateType.MajorJackpot:
                case JackpotTemplateType.PremiumCarousel:
                case JackpotTemplateType.LightningLink:
                    foreach (var i_status in status.JackpotTierStatuses)
                    {
                        Tiers[i_status.Position].Update(i_status);
                    }
                    break;
            }
        }

        /// <summary>
        /// The in-game progressive shape is checked first; a template of neither shape gives an
        /// empty map, which makes UpdateWinningJackpot skip the tier merge.
        /// </summary>
        private static IDictionary<int, JackpotTemplateType> ToTypeMap(IJackpotTemplate template)
        {
            var iplPT = template as IInGameProgressiveJackpotTemplate;
            if (iplPT != null)
            {
                return iplPT.Tiers.ToDictionary(arg => arg.Position, arg => arg.Type);
            }

            var mtjPT = template as IJackpotMultiTierTemplate;
            if (mtjPT != null)
            {
                return mtjPT.Tiers.ToDictionary(arg => arg.Position, arg => arg.Type);
            }

            return new Dictionary<int, JackpotTemplateType>();
        }

        #endregion
    }
}
