/*
 * Reads an image promotion code delivery from JSON: the base delivery fields first, then the URL
 * and popup settings, each copied only when its key is present.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class CrmImagePromotionCodeDeliveryMethod : CrmDeliveryMethod, ICrmImagePromotionCodeDeliveryMethod
    {
        #region Json keys

        private const string UrlKey = "url";
        private const string PopupTopPositionKey = "popup_top_position";
        private const string PopupSizeKey = "popup_size";
        private const string ShowCloseButtonKey = "show_close_button";
        private const string ShowFrameKey = "show_frame";

        #endregion

        public CrmImagePromotionCodeDeliveryMethod()
        {
        }

        #region ICrmImagePromotionCodeDeliveryMethod implementation

        public string Url { get; private set; }

        public int PopupTopPosition { get; private set; }

        public string PopupSize { get; private set; }

        public bool? ShowCloseButton { get; private set; }

        public bool? ShowFrame { get; private set; }

        #endregion
        
        public override void Read(IJSonObject input)
        {
            // The base call runs first and Type is set afterwards, so whatever the base Read
            // assigned to Type is replaced with ImagePromotionCode.
            base.Read(input);
            Type = CrmDeliveryType.ImagePromotionCode;

            if (input.Contains(UrlKey))
            {
                Url = input[UrlKey].StringValue;
            }

            // PopupTopPosition is a plain int, so an absent key leaves 0 on a fresh instance,
            // which reads the same as an explicit 0.
            if (input.Contains(PopupTopPositionKey))
            {
                PopupTopPosition = input[PopupTopPositionKey].Int32Value;
            }

            if (input.Contains(PopupSizeKey))
            {
                PopupSize = input[PopupSizeKey].StringValue;
            }

            // Both flags are nullable: on a fresh instance null means the key was absent, while
            // false means the input supplied false.
            if (input.Contains(ShowCloseButtonKey))
            {
                ShowCloseButton = input[ShowCloseButtonKey].BooleanValue;
            }

            if (input.Contains(ShowFrameKey))
            {
                ShowFrame = input[ShowFrameKey].BooleanValue;
            }
        }
    }
}
