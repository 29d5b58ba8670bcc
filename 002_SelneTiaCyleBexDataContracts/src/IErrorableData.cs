/*
 * Base for responses that carry an error object alongside their own data.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IErrorableData
    {
        IError Error { get; }
    }
}
