/*
 * Reads a multi-tier jackpot template from a JSON object. The base Read fills the shared template
 * fields first, then this method reads the optional mobile asset list, the tier list and the
 * assets XML string. Each list is built fresh and exposed as read-only, so a missing key gives an
 * empty collection rather than null. A missing assets_xml key leaves AssetsXml at its prior value.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotMultiTierTemplate : JackpotTemplate, IJackpotMultiTierTemplate
	{
		private const string MobileAssetsKey = "assets_mobile";
		private const string TiersKey = "multitiers";
		private const string AssetsXmlKey = "assets_xml";

		public JackpotMultiTierTemplate() : base(JackpotTemplateType.MultiTier) { }

		public ICollection<IJackpotMobileAsset> MobileAssets { get; private set; }

		public ICollection<IJackpotMtjTier> Tiers { get; private set; }

		public string AssetsXml { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			List<IJackpotMobileAsset> mobileAssets = new List<IJackpotMobileAsset>();

			if(input.Contains(MobileAssetsKey))
			{
				foreach(IJSonObject asset in input[MobileAssetsKey].ArrayItems)
				{
					JackpotMobileAsset assetRead = new JackpotMobileAsset();
					assetRead.Read(asset);
					mobileAssets.Add(assetRead);
				}
			}

			MobileAssets = mobileAssets.AsReadOnly();

			List<IJackpotMtjTier> tiers = new List<IJackpotMtjTier>();

			if(input.Contains(TiersKey))
			{
				foreach(IJSonObject tier in input[TiersKey].ArrayItems)
				{
					// Each tier starts with this template's Type; the tier's own Read replaces it
					// only when tier_type is sap, wap or fixed.
					JackpotMtjTier tierRead = new JackpotMtjTier(Type);
					tierRead.Read(tier);
					tiers.Add(tierRead);
				}
			}

			Tiers = tiers.AsReadOnly();

			if(input.Contains(AssetsXmlKey))
			{
				AssetsXml = input[AssetsXmlKey].StringValue;
			}
		}
	}
}
