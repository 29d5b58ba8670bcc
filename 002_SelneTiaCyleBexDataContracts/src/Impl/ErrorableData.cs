/*
 * Base for results that may carry an error: Read parses either the nested "error" object or, when
 * that key is absent, the input itself, and keeps Error only if a code or message was found.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal abstract class ErrorableData : IErrorableData, IJSonReadable
    {
        private static string ErrorKey = "error";
        public IError Error { get; private set; }

        public virtual void Read(IJSonObject input)
        {
            Error error = Json.ToObject<Error>(input.Contains(ErrorKey) ? input[ErrorKey] : input);

            if (error.Message == null && error.Code == 0)
            {
                Error = null;
            }
            else
            {
                Error = error;
            }
        }
    }
}
