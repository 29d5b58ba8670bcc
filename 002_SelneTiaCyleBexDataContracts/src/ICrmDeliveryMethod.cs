/*
 * Base delivery method: the parsed type, the raw type string, and the target the offer leads to.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmDeliveryMethod
    {
        CrmDeliveryType Type { get; }

        ICrmTarget Target { get; }

        string RawType { get; }
    }
}
