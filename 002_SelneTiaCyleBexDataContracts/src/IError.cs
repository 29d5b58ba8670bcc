/*
 * An error given as an int code and a message string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IError
    {
        int Code { get; }

        string Message { get; }
    }
}
