/*
 * Copies a tier's identity and, when a status is present, its starting fund and current value into
 * a flat view. Single-tier jackpots get position 0 and an empty name. IsLinked and Topups are
 * assigned after construction by the code that builds it, and GetTopupForBet reads the top-up for
 * this tier's position.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Jackpots.v2.Impl
{
    internal class JackpotGameTier : IJackpotGameTier
    {
        public JackpotGameTier(IJackpotTemplate template, IJackpotTier tier, IJackpotTierStatus status)
        {
            TemplateId = template.Id;
            Type = tier.Type;
            Position = tier.Position;
            Name = tier.Name;
            // Without a status, StartingFund and CurrentValue stay 0, and HasValidStatus is how
            // callers tell this apart from a real zero.
            HasValidStatus = status != null;
            if (HasValidStatus)
            {
                StartingFund = status.StartingFund;
                CurrentValue = status.Value;
            }
            // Joins template id, type name and position. For example, template 7 with a SapOnly
            // tier at position 2 gives "7-SapOnly-2".
            Hash = String.Format("{0}-{1}-{2}", template.Id, Type, Position);
        }

        public JackpotGameTier(IJackpot jackpot)
        {
            TemplateId = jackpot.Template.Id;
            Type = jackpot.Template.Type;
            Position = 0;
            Name = String.Empty;
            HasValidStatus = jackpot.Status != null;
            if (HasValidStatus)
            {
                CurrentValue = jackpot.Status.Value;
                StartingFund = jackpot.Status.StartingFund;
            }
            Hash = String.Format("{0}-{1}-{2}", jackpot.Template.Id, Type, Position);
        }

        public int TemplateId { get; private set; }
        /// <summary>
        /// With the default bet, picks the top-up with the highest BetLevel. Otherwise it takes the
        /// first top-up whose BetLevel equals the bet exactly. For example, with levels 100 and
        /// 200, the default gives level 200, bet 100 gives level 100, and bet 150 gives 0. It also
        /// returns 0 when that top-up has no entry for this Position.
        /// </summary>
        public long GetTopupForBet(long totalBet = Int64.MaxValue)
        {
            if (Topups == null)
            {
                return 0;
            }
            IJackpotWinTopups applicableTopup = null;
            foreach (var topup in Topups)
            {
                if (totalBet == Int64.MaxValue)
                {
                    if (applicableTopup == null || topup.BetLevel > applicableTopup.BetLevel)
                    {
                        applicableTopup = topup;
                    }
                }
                else if (totalBet == topup.BetLevel)
                {
                    applicableTopup = topup;
                    break;
                }
            }
            return applicableTopup != null && applicableTopup.TopupsPerTier.ContainsKey(Position) ? applicableTopup.TopupsPerTier[Position] : 0;
        }

        public bool IsLightningLink
        {
            // True only for a LightningLink tier whose template is currently linked.
            get { return Type == JackpotTemplateType.LightningLink && IsLinked; }
        }


        public long StartingFund { get; private set; }
        public long CurrentValue { get; private set; }

        public JackpotTemplateType Type { get; private set; }
        public int Position { get; private set; }
        public bool HasValidStatus { get; private set; }
        public string Name { get; private set; }

        public ICollection<IJackpotWinTopups> Topups { get; set; }

        public string Hash { get; private set; }

        public bool IsLinked { get; set; }
    }
}
