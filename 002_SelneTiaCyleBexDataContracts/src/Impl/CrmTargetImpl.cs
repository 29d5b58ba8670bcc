/*
 * Two CRM target kinds that each let the base CrmTarget read its shared fields first, then read
 * their own keys and stamp their Type, so the Type set here replaces anything base.Read assigned.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class CrmUrlTarget : CrmTarget, ICrmUrlTarget
    {
        private const string TargetUrlKey = "target_url";

        /// <summary>
        /// Null when target_url is absent.
        /// </summary>
        public string TargetUrl { get; private set; }
        public override void Read(IJSonObject input)
        {
            base.Read(input);

            Type = CrmTargetType.UrlCrmTarget;

            if (input.Contains(TargetUrlKey))
            {
                TargetUrl = input[TargetUrlKey].StringValue;
            }
        }
    }

    internal class CrmUserProvidedDetailTarget : CrmTarget, ICrmUserProvidedDetailTarget
    {
        public override void Read(IJSonObject input)
        {
            base.Read(input);

            // The height ratio stays 0 when the key is absent.
            if (input.Contains("text_field_height_ratio"))
            {
                TextFieldHeightRatio = input["text_field_height_ratio"].Int32Value;
            }

            if (input.Contains("detail_type"))
            {
                // The raw text is kept in DetailTypeString so an unrecognised value such as "fax"
                // is still available while DetailType falls back to Unknown; if detail_type is
                // absent both keep their defaults.
                DetailTypeString = input["detail_type"].StringValue;
                switch (DetailTypeString)
                {
                        case "email":
                            DetailType = CrmUserDetailType.Email;
                            break;
                        case "postal_address":
                            DetailType = CrmUserDetailType.PostalAddress;
                            break;
                        case "phone":
                            DetailType = CrmUserDetailType.Phone;
                            break;
                        case "name":
                            DetailType = CrmUserDetailType.Name;
                            break;
                        default:
                            DetailType = CrmUserDetailType.Unknown;
                            break;
                }
            }

            // Assigned after all keys are read, and regardless of which keys were present.
            Type = CrmTargetType.UserProvidedDetailCrmTarget;
        }

        public int TextFieldHeightRatio { get; private set; }
        public CrmUserDetailType DetailType { get; private set; }
        public string DetailTypeString { get; private set; }
    }
}
