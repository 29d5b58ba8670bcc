/*
 * Text response that keeps the received string unchanged as its data and marks itself valid
 * whenever Validate runs, after the base checks.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient
{
    public class TextResponse : HttpResponse<string>
    {
        public TextResponse() { }

        public override void Read(string data)
        {
            Data = data;
        }

        public override void Validate()
        {
            base.Validate();
            IsValid = true;
        }
    }
}
