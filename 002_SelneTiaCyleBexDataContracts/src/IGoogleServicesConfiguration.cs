/*
 * Google services settings, holding only the FCM project number string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IGoogleServicesConfiguration
    {
        string FcmProjectNumber { get; }
    }
}
