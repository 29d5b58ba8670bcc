/*
 * Reads an interstitial-ad delivery method. The shared delivery fields and target are read first,
 * then Type is fixed and an optional offer id string is taken.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmDisplayInterstitialAdDeliveryMethod : CrmDeliveryMethod, ICrmDisplayInterstitialAdDeliveryMethod
	{
		private const string OfferIdKey = "offer_id";

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmDeliveryType.DisplayInterstitialAd;

			if (input.Contains(OfferIdKey))
			{
				OfferId = input[OfferIdKey].StringValue;
			}
		}

		public string OfferId { get; private set; }
	}
}
