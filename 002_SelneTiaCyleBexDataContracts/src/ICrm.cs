/*
 * One CRM offer: id, priority, nullable expiry values so that unset differs from zero, a delay,
 * the delivery method, a default flag and raw JSON text.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrm
    {
        string OfferId { get; }

        int Priority { get; }

        Nullable<int> Expiration { get; }

        Nullable<int> ExpiryInPerUser { get; }

        int Delay { get; }

        ICrmDeliveryMethod DeliveryMethod { get; }

        bool IsDefault { get; }

        string Json { get; }
    }
}
