/*
 * Payment responses that run the usual version check and then turn an embedded payment error into
 * an AtlasException.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public class PaymentAtlasHttpResponse<TType> : AtlasHttpResponse<TType> where TType : class
    {
        public PaymentAtlasHttpResponse() { }

        /// <summary>
        /// Returns without throwing unless a "payment" object holds both "code" and "message". A
        /// JSON null message becomes a null string. For example,
        /// {"payment":{"code":7,"message":"m"}} throws with Error cast from 7 and message "m".
        /// </summary>
        private static void Validate(IJSonObject data, HttpResponse response)
        {
            if (!data.Contains("payment")) return;

            IJSonObject payment = data["payment"];

            if (!payment.Contains("code") || !payment.Contains("message")) return;

            AtlasError code = (AtlasError)payment["code"].Int32Value;
            string message = payment["message"].IsNull ? null : payment["message"].StringValue;

            throw new AtlasException(response, message, code);
        }

        protected override void ValidateJson(IJSonObject data)
        {
            base.ValidateJson(data);

            // When a "payments" array is present, each item is checked in order and the first one
            // with an error throws, so the later items are not checked. Otherwise the top-level
            // object itself is checked.
            if (data.Contains("payments"))
            {
                foreach (IJSonObject itemData in data["payments"].ArrayItems)
                {
                    Validate(itemData, this);
                }
            }
            else
            {
                Validate(data, this);
            }
        }
    }
}
