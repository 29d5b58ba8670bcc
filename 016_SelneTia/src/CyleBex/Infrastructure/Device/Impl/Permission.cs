/*
 * Device permissions that the permission interfaces can check or request.
 */
namespace SelneTia.CyleBex.Infrastructure.Device.Impl
{
    public enum Permission
    {
        ReadExternalStorage,
        WriteExternalStorage,
        ReadPhoneState
    }
}
