/*
 * Errorable reply with one flag telling whether the platform account is deactivated.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPlatformAccountDeactivatedData : IErrorableData
    {
        bool Deactivated { get; }
    }
}
