/*
 * Serves as an HTTP response whose parser treats a missing JSON body as an empty object, so the
 * shared Factory still builds a TType from it, and it rethrows any parse error as an
 * HttpException.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    internal class EmptyStringHttpResponse<TType> : AtlasHttpResponse<TType>
        where TType : class
    {
        #region data
        private const string EmptyJson = "{}";
         #endregion

        #region .ctor
 
        public EmptyStringHttpResponse()
        {
            // The Parser delegate is set in the constructor, so every response built from this
            // class goes through Parse below.
            Parser = Parse;
	    }
        #endregion

        #region methods
    
    	private TType Parse(IJSonObject json)
        {
	        // A null document is replaced by a parsed "{}", so an empty body produces a TType
	        // built from no members rather than a null result.
	        IJSonObject result = json ?? new JSonReader(EmptyJson).ReadAsJSonObject();

            ParseException ex;
            TType data = Factory<TType>.Parse(result, out ex);
            if (ex != null)
            {
                // The ParseException is wrapped together with this response, so callers see an
                // HttpException instead of the factory's own error.
                throw new HttpException(this, ex, false);
            }
            return data;
        }

	    #endregion
    }
}
