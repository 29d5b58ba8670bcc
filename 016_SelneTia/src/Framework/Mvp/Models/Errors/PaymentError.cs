/*
 * Payment errors. Clone is overridden so that copies from WithCallBack stay PaymentError, which
 * lets ErrorMap<_, PaymentError> cast them.
 */
namespace SelneTia.Framework.Mvp.Models.Errors
{
    public class PaymentError : Error
    {
        public PaymentError(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true,
            string group = null, int priority = PriorityDefault)
            : base(description, title, isDismissable, group, priority)
        {
        }

        public override Error Clone()
        {
            return new PaymentError(Description, Title, IsDismissable, Group, Priority);
        }

        public static readonly PaymentError ShopNotInitialized = new PaymentError("ERROR_PAYMENT_SHOP_NOT_INITIALIZED");
        public static readonly PaymentError LoadCatalog = new PaymentError("ERROR_PAYMENT_LOAD_CATALOG");
        public static readonly PaymentError PaymentNotConsumed = new PaymentError("ERROR_PAYMENT_NOT_CONSUMED");
        public static readonly PaymentError PaymentFailed = new PaymentError("ERROR_PAYMENT_FAILED");
        public static readonly PaymentError ResumptionIncomplete = new PaymentError("ERROR_PAYMENT_RESUMPTION_INCOMPLETE");
        public static readonly PaymentError ResumptionFailed = new PaymentError("ERROR_PAYMENT_RESUMPTION_FAILED");
        /// <summary>
        /// The only shown payment error with its own title key; the others use the generic title.
        /// </summary>
        public static readonly PaymentError PaymentUserCanceled = new PaymentError("ERROR_PAYMENT_TRANSACTION_CANCELED", "ERROR_PAYMENT_TRANSACTION_CANCELED_TITLE");
        public static readonly PaymentError ShopNotAvaliable = new PaymentError("ERROR_PAYMENT_SHOP_NOT_AVAILABLE_ANDROID");
    }
}
