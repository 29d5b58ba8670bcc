/*
 * Exception carrying an AppStoreError code, built either directly or from a Unity IAP
 * purchase-failure or initialization-failure reason. The two enum constructors use the reason's
 * name as the message and map each listed reason to the matching AppStoreError by a switch.
 */
using System;
using UnityEngine.Purchasing;

namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public class AppStoreException : Exception
    {
        /// <summary>
        /// Used when the caller already has an AppStoreError; inner is optional and may be null.
        /// </summary>
        public AppStoreException(AppStoreError error, string message, Exception inner = null) : base(message, inner)
        {
            Error = error;
        }

        public AppStoreException(PurchaseFailureReason reason) : base(reason.ToString())
        {
            switch (reason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    Error = AppStoreError.PurchasingUnavailable;
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    Error = AppStoreError.ExistingPurchasePending;
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    Error = AppStoreError.ProductUnavailable;
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    Error = AppStoreError.SignatureInvalid;
                    break;
                case PurchaseFailureReason.UserCancelled:
                    Error = AppStoreError.UserCancelled;
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    Error = AppStoreError.PaymentDeclined;
                    break;
                // Purchase reasons without a case of their own, for example
                // PurchaseFailureReason.Unknown, map to AppStoreError.Unknown.
                default:
                    Error = AppStoreError.Unknown;
                    break;
            }
        }

        public AppStoreException(InitializationFailureReason error) : base(error.ToString())
        {
            switch (error)
            {
                case InitializationFailureReason.PurchasingUnavailable:
                    Error = AppStoreError.PurchasingUnavailable;
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    Error = AppStoreError.NoProductsAvailable;
                    break;
                case InitializationFailureReason.AppNotKnown:
                    Error = AppStoreError.AppNotKnown;
                    break;
                // Initialization reasons without a case fall back to NotInitialised, not Unknown
                // as in the purchase constructor.
                default:
                    Error = AppStoreError.NotInitialised;
                    break;
            }        
        }

        /// <summary>
        /// Set by every constructor; the private setter keeps it fixed after construction.
        /// </summary>
        public AppStoreError Error { get; private set; }
    }
}
