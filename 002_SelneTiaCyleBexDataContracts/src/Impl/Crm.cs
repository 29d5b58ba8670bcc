/*
 * Builds a CRM offer from a JSON object and keeps the raw JSON text beside the parsed fields. Each
 * scalar key is optional and is copied only when present, so a fresh instance keeps 0 for Priority
 * and Delay and null for both expiry values when their keys are missing. The delivery_method
 * object is read in two steps. Its nested type string is first mapped through
 * CrmDeliveryMethod.ToDeliveryType. The whole object is then handed to the matching
 * delivery-method class, which reads its own fields.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Crm : ICrm, IJSonReadable
    {
        private const string TypeKey = "type";
        private const string OfferIdKey = "offer_id";
        private const string PriorityKey = "priority";
        private const string ExpirationKey = "expiry_in";
        private const string ExpiryInPerUserKey = "expiry_in_per_user";
        private const string DelayKey = "delivery_delay";
        private const string DeliveryMethodKey = "delivery_method";

        public string OfferId { get; private set; }

        public int Priority { get; private set; }

        public int? Expiration { get; private set; }

        public int? ExpiryInPerUser { get; private set; }

        public int Delay { get; private set; }

        public ICrmDeliveryMethod DeliveryMethod { get; private set; }

        public bool IsDefault { get; private set; }

        public string Json { get; private set; }

        /// <summary>
        /// Properties are overwritten only when their keys are present, so reading twice into one
        /// instance keeps earlier values for any key the second object lacks.
        /// </summary>
        public void Read(IJSonObject input)
        {
            // Captures the input's text form before parsing, so Json holds the full object,
            // including keys this class ignores.
            Json = input?.ToString();

            if (input.Contains(OfferIdKey))
            {
                OfferId = input[OfferIdKey].StringValue;
            }

            if (input.Contains(PriorityKey))
            {
                Priority = input[PriorityKey].Int32Value;
            }

            // An absent key or an explicit JSON null leaves Expiration null, so the nullable type
            // keeps "no expiry" distinct from an expiry of 0.
            if (input.Contains(ExpirationKey) && !input[ExpirationKey].IsNull)
            {
                Expiration = input[ExpirationKey].Int32Value;
            }

            // Same null handling as Expiration: an absent key or JSON null keeps ExpiryInPerUser
            // null.
            if (input.Contains(ExpiryInPerUserKey) && !input[ExpiryInPerUserKey].IsNull)
            {
                ExpiryInPerUser = input[ExpiryInPerUserKey].Int32Value;
            }

            if (input.Contains(DelayKey))
            {
                Delay = input[DelayKey].Int32Value;
            }

            if (input.Contains(DeliveryMethodKey))
            {
                // Only the nested type string picks the class; the chosen object then reads the
                // whole delivery_method value itself.
                switch (CrmDeliveryMethod.ToDeliveryType(input[DeliveryMethodKey][TypeKey].StringValue))
                {
                    // Image popup and image promotion code types share the image popup class.
                    case CrmDeliveryType.ImagePopup:
                    case CrmDeliveryType.ImagePromotionCode:
                        var imagePopup = new CrmImagePopupDeliveryMethod();
                        imagePopup.Read(input[DeliveryMethodKey]);
                        DeliveryMethod = imagePopup;
                        break;
                    case CrmDeliveryType.InLobbyImageSpecialOfferBanner:
                        var inLobbyImageSpecialOfferBanner = new CrmInLobbyImageSpecialOfferBannerDeliveryMethod();
                        inLobbyImageSpecialOfferBanner.Read(input[DeliveryMethodKey]);
                        DeliveryMethod = inLobbyImageSpecialOfferBanner;
                        break;
                    case CrmDeliveryType.RemoveBanner:
                        var removeBanner = new CrmRemoveBannerDeliveryMethod();
                        removeBanner.Read(input[DeliveryMethodKey]);
                        DeliveryMethod = removeBanner;
                        break;
                    case CrmDeliveryType.DisplayInterstitialAd:
                        var displayInterstitialAd = new CrmDisplayInterstitialAdDeliveryMethod();
                        displayInterstitialAd.Read(input[DeliveryMethodKey]);
                        DeliveryMethod = displayInterstitialAd;
                        break;
                    case CrmDeliveryType.ImageTile:
                        var imageTile = new CrmImageTileDeliveryMethod();
                        imageTile.Read(input[DeliveryMethodKey]);
                        DeliveryMethod = imageTile;
                        break;
                    case CrmDeliveryType.RemoveTile:
                        var removeTile = new CrmRemoveImageTileDeliveryMethod();
                        removeTile.Read(input[DeliveryMethodKey]);
                        DeliveryMethod = removeTile;
                        break;
                    case CrmDeliveryType.IframePopup:
                        var iframePopup = new CrmIframePopupDeliveryMethod();
                        iframePopup.Read(input[DeliveryMethodKey]);
                        DeliveryMethod = iframePopup;
                        break;
                    // A type the mapping does not recognise still yields an object, so each branch
                    // leaves DeliveryMethod set whenever the key is present.
                    default:
                        var unkown = new CrmUnknownDeliveryMethod();
                        unkown.Read(input[DeliveryMethodKey]);
                        DeliveryMethod = unkown;
                        break;
                }
            }

            // A missing default key means the offer is default; when the key is present its
            // boolean decides. For example, no key gives true and "default": false gives false.
            IsDefault = !input.Contains("default") || input["default"].BooleanValue;
        }
    }
}
