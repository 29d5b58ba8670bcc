/*
 * Reads the lightning tiers in array order, each filled by LightningTier.Read. The
 * "lightning_tiers" key is read without a Contains check, so it must be present and hold an array.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LightningRewardSet : ILightningRewardSet, IJSonReadable
    {
        public IEnumerable<ILightningTier> Tiers { get; private set; }

        public void Read(IJSonObject input)
        {
            var tiers = new List<ILightningTier>();

            foreach (var item in input["lightning_tiers"].ArrayItems)
            {
                var tier = new LightningTier();
                tier.Read(item);
                tiers.Add(tier);
            }

            Tiers = tiers;
        }
    }
}
