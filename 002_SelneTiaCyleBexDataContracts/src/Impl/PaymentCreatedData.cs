/*
 * Reads a payment-created response. After the base class reads its part, the player, the payment
 * and a list of upsale wheel multipliers are each read when their key is present. Each nested
 * object is constructed directly and filled by its own Read. Absent keys leave the property null,
 * and the list is assigned only when its key exists.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class PaymentCreatedData : ErrorableData, IPaymentCreatedData
    {
        private const string UserKey = "user";
        private const string PaymentKey = "payment";
        private const string UpsaleWheelMultipliersKey = "upsale_wheel_multipliers";

        public IPlayer User { get; private set; }
        public IPaymentTransaction Payment { get; private set; }
        public IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers { get; private set; }

        public override void Read(IJSonObject input)
        {
            // base.Read runs before the null check and receives the same input.
            base.Read(input);

            if (input != null)
            {
                if (input.Contains(UserKey))
                {
                    var user = new Player();
                    user.Read(input[UserKey]);
                    User = user;
                }

                if (input.Contains(PaymentKey))
                {
                    var payment = new PaymentTransaction();
                    payment.Read(input[PaymentKey]);
                    Payment = payment;
                }

                if (input.Contains(UpsaleWheelMultipliersKey))
                {
                    var upsaleWheelMultipliers = new List<IUpsaleWheelMultiplier>();

                    // Entries are read in array order, and each one goes to
                    // UpsaleWheelMultiplier.Read without a null check.
                    foreach (var item in input[UpsaleWheelMultipliersKey].ArrayItems)
                    {
                        var upsaleWheelMultiplier = new UpsaleWheelMultiplier();
                        upsaleWheelMultiplier.Read(item);
                        upsaleWheelMultipliers.Add(upsaleWheelMultiplier);
                    }

                    UpsaleWheelMultipliers = upsaleWheelMultipliers;
                }
            }
        }
    }
}
