/*
 * Reads an error's code and message from JSON; a missing code leaves Code at 0 and a missing
 * message leaves Message null, which ErrorableData treats as no error.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Error : IError, IJSonReadable
    {
        private static string CodeKey = "code";
        private static string MessageKey = "message";

        public int Code { get; private set; }
        public string Message { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(CodeKey))
            {
                Code = input[CodeKey].Int32Value;
            }

            if (input.Contains(MessageKey))
            {
                Message = input[MessageKey].StringValue;
            }
        }
    }
}
