/*
 * Parses a progressive jackpot template: the base template fields first, then each element of the
 * optional tiers array as a tier built with this template's type.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts
{
    internal class InGameProgressiveJackpotTemplate : JackpotTemplate, IInGameProgressiveJackpotTemplate
    {
        private const string TiersKey = "jackpot_tiers";

        public InGameProgressiveJackpotTemplate(JackpotTemplateType type)
            : base(type)
        {
        }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            // Tiers is rebuilt on every Read; a missing array gives an empty read-only list rather
            // than null.
            var tlist = new List<IJackpotTier>();
            if (input.Contains(TiersKey))
            {
                foreach (var el in input[TiersKey].ArrayItems)
                {
                    var item = new JackpotTier(Type);
                    item.Read(el);
                    tlist.Add(item);
                }
            }

            Tiers = tlist.AsReadOnly();
        }

        public ICollection<IJackpotTier> Tiers { get; private set; }
    }
}
