/*
 * Reads a Sap jackpot template from JSON, then parses each element of its tiers array into a
 * JackpotTier carrying this template's Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class JackpotSapTemplate : JackpotTemplate, IJackpotSapTemplate
    {
        #region Json keys

        private const string TiersKey = "jackpot_tiers";

        #endregion

        public JackpotSapTemplate()
            : base(JackpotTemplateType.Sap)
        {
        }

        public ICollection<IJackpotTier> Tiers { get; private set; }
        
        public override void Read(IJSonObject input)
        {
            base.Read(input);

            List<IJackpotTier> tiers = new List<IJackpotTier>();
            if (input.Contains(TiersKey))
            {
                foreach (IJSonObject jsonTier in input[TiersKey].ArrayItems)
                {
                    JackpotTier tier = new JackpotTier(Type);
                    tier.Read(jsonTier);

                    tiers.Add(tier);
                }
            }

            // Assigned on every Read, empty when the key is absent, and wrapped read-only, so Add
            // or Remove through Tiers throws NotSupportedException.
            Tiers = tiers.AsReadOnly();
        }
    }
}
