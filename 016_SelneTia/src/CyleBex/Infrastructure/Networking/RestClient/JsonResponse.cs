using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.RestClient
{
    /// <summary>
    /// A response whose body is JSON, kept as read in Json.
    /// </summary>
    public class JsonResponse : HttpResponse
    {
        public IJSonObject Json { get; protected set; }

        /// <summary>
        /// Text that is no JSON fails as an HttpException that sending again cannot mend.
        /// </summary>
        public override void Read(string data)
        {
            Json = JsonResponseReader.Read(this, data);
            IsValid = Json != null;
        }
    }

    /// <summary>
    /// A response whose JSON body is turned into Data by Parser; by default the data-contract
    /// factory for TType. ValidateJson sees the JSON first and may reject it by throwing.
    /// </summary>
    public class JsonResponse<TType> : HttpResponse<TType> where TType : class
    {
        /// <summary>
        /// Gets the JSON of the body, or null when the body is empty.
        /// </summary>
        protected Func<IJSonObject, TType> Parser;

        public JsonResponse()
        {
            Parser = ParseContract;
        }

        public override void Read(string data)
        {
            var json = JsonResponseReader.Read(this, data);
            if (json != null)
            {
                ValidateJson(json);
            }
            Data = Parser(json);
            IsValid = Data != null;
        }

        protected virtual void ValidateJson(IJSonObject data)
        {
        }

        private TType ParseContract(IJSonObject json)
        {
            if (json == null)
            {
                return null;
            }

            ParseException ex;
            var data = Factory<TType>.Parse(json, out ex);
            if (ex != null)
            {
                throw new HttpException(this, ex, false);
            }
            return data;
        }
    }

    internal static class JsonResponseReader
    {
        /// <summary>
        /// Null for an empty body.
        /// </summary>
        public static IJSonObject Read(HttpResponse response, string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            try
            {
                return new JSonReader(data).ReadAsJSonObject();
            }
            catch (Exception e)
            {
                throw new HttpException(response, e, false);
            }
        }
    }
}
