/*
 * Reads a payments-consumed response, merging the "payments" array and a single "payment" object
 * into one Payments list. The player and the display-ad flag are read when their keys are present.
 * Payments is assigned last, after every source has been added.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class PaymentsConsumedData : ErrorableData, IPaymentsConsumedData
    {
        private const string UserKey = "user";
        private const string PaymentsKey = "payments";
        private const string PaymentKey = "payment";
        private const string DisplayAdKey = "displayad";

        public IPlayer User { get; private set; }
        public IEnumerable<IPaymentTransaction> Payments { get; private set; }
        public IDisplayAd DisplayAd { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            if (input != null)
            {
                // The list is created before any key check, so whenever the input is non-null,
                // Payments is set, and is empty when neither key exists.
                var paymentList = new List<IPaymentTransaction>();

                if (input.Contains(UserKey))
                {
                    var jPlayer = new Player();
                    jPlayer.Read(input[UserKey]);
                    User = jPlayer;
                }

                if (input.Contains(PaymentsKey))
                {
                    foreach (var item in input[PaymentsKey].ArrayItems)
                    {
                        var payment = new PaymentTransaction();
                        payment.Read(item);
                        paymentList.Add(payment);
                    }
                }

                // The single payment is appended after the array entries: payments [a, b] plus
                // payment c gives [a, b, c].
                if (input.Contains(PaymentKey))
                {
                    paymentList.Add(Json.ToObject<PaymentTransaction>(input[PaymentKey]));
                }

                if (input.Contains(DisplayAdKey))
                {
                    DisplayAd = Json.ToObject<DisplayAd>(input[DisplayAdKey]);
                }

                Payments = paymentList;
            }
        }
    }
}
